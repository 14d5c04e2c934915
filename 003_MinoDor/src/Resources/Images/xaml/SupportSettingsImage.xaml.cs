/*
 * Code-behind for a XAML user control whose only logic is loading its markup in the constructor.
 */
using System.Windows.Controls;

namespace MinoDor.Resources.Images.xaml
{
    /// <summary>
    /// Interaktionslogik für SupportSettingsImage.xaml
    /// </summary>
    public partial class SupportSettingsImage : UserControl
    {
        public SupportSettingsImage()
        {
            InitializeComponent();
        }
    }
}
