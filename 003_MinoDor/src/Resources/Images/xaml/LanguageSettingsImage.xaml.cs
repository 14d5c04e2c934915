/*
 * Code-behind for a XAML image control whose constructor just loads its markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace MinoDor.Resources.Images.xaml
{
    /// <summary>
    /// Interaktionslogik für LanguageSettingsImage.xaml
    /// </summary>
    public partial class LanguageSettingsImage : UserControl
    {
        public LanguageSettingsImage()
        {
            InitializeComponent();
        }
    }
}
