using System.Windows.Controls;

namespace PhotoSort.Resources.Images
{
    /// <summary>
    /// Blank placeholder for the no_category_icon art.
    /// </summary>
    public partial class no_category_icon : UserControl
    {
        public no_category_icon()
        {
            InitializeComponent();
        }
    }
}
