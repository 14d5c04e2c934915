using System.Windows.Controls;

namespace PhotoSort.View.Views
{
    /// <summary>
    /// Interaction logic for SortView.xaml: the thumbnails of the active album as a grid. Drops are
    /// handled by the SortViewContainer around it.
    /// </summary>
    public partial class SortView : UserControl
    {
        public SortView()
        {
            InitializeComponent();
        }
    }
}
