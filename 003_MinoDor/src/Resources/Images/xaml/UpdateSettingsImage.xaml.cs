/*
 * Code-behind of a XAML user control; its constructor does nothing beyond InitializeComponent
 * loading the markup.
 */
using System.Windows.Controls;

namespace MinoDor.Resources.Images.xaml
{
    /// <summary>
    /// Interaktionslogik für UpdateSettingsImage.xaml
    /// </summary>
    public partial class UpdateSettingsImage : UserControl
    {
        public UpdateSettingsImage()
        {
            InitializeComponent();
        }
    }
}
