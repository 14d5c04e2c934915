using System.Windows.Controls;

namespace PhotoSort.Resources.Images
{
    /// <summary>
    /// Blank placeholder for the filter_fav_icon art.
    /// </summary>
    public partial class filter_fav_icon : UserControl
    {
        public filter_fav_icon()
        {
            InitializeComponent();
        }
    }
}
