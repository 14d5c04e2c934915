/*
 * Code-behind for a XAML user control; the constructor only loads the control's markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace MinoDor.Resources.Images.xaml
{
    /// <summary>
    /// Interaktionslogik für InformationSettingsImage.xaml
    /// </summary>
    public partial class InformationSettingsImage : UserControl
    {
        public InformationSettingsImage()
        {
            InitializeComponent();
        }
    }
}
