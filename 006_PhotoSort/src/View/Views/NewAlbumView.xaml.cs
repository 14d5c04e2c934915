using System.Windows.Controls;

namespace PhotoSort.View.Views
{
    /// <summary>
    /// Interaction logic for NewAlbumView.xaml: shown for a new album until its images are imported.
    /// </summary>
    public partial class NewAlbumView : UserControl
    {
        public NewAlbumView()
        {
            InitializeComponent();
        }
    }
}
