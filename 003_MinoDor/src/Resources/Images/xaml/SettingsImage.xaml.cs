/*
 * Code-behind of a XAML user control; construction only runs InitializeComponent to build it from
 * markup.
 */
using System.Windows.Controls;

namespace MinoDor.Resources.Images.xaml
{
    /// <summary>
    /// Interaktionslogik für SettingsImage.xaml
    /// </summary>
    public partial class SettingsImage : UserControl
    {
        public SettingsImage()
        {
            InitializeComponent();
        }
    }
}
