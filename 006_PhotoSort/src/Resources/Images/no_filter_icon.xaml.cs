using System.Windows.Controls;

namespace PhotoSort.Resources.Images
{
    /// <summary>
    /// Blank placeholder for the no_filter_icon art.
    /// </summary>
    public partial class no_filter_icon : UserControl
    {
        public no_filter_icon()
        {
            InitializeComponent();
        }
    }
}
