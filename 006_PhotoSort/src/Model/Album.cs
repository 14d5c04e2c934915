using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using PhotoSort.ViewModel.ObservableComponent;

namespace PhotoSort.Model
{
    /// <summary>
    /// An album: the imported images and the categories they are sorted into.
    /// </summary>
    public class Album : ObservableObject
    {
        /// <summary>
        /// The colours a category can be given, offered in this order.
        /// </summary>
        private static readonly Color[] CategoryColors =
        {
            Color.FromRgb(0xE5, 0x39, 0x35), Color.FromRgb(0xD8, 0x1B, 0x60), Color.FromRgb(0x8E, 0x24, 0xAA),
            Color.FromRgb(0x5E, 0x35, 0xB1), Color.FromRgb(0x39, 0x49, 0xAB), Color.FromRgb(0x1E, 0x88, 0xE5),
            Color.FromRgb(0x00, 0xAC, 0xC1), Color.FromRgb(0x00, 0x89, 0x7B), Color.FromRgb(0x43, 0xA0, 0x47),
            Color.FromRgb(0xC0, 0xCA, 0x33), Color.FromRgb(0xFD, 0xD8, 0x35), Color.FromRgb(0xFB, 0x8C, 0x00),
            Color.FromRgb(0x6D, 0x4C, 0x41), Color.FromRgb(0x75, 0x75, 0x75)
        };

        private string _name = "New Album";
        private bool _isSelected;
        private ObservableCollection<ImageObject> _images = new ObservableCollection<ImageObject>();
        private ObservableCollection<Category> _categories = new ObservableCollection<Category>();

        public Guid Id { get; set; } = Guid.NewGuid();

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        /// <summary>
        /// Position of the album in the menu bar; albums are loaded sorted by it.
        /// </summary>
        public int orderNumber { get; set; }

        public ObservableCollection<ImageObject> Images
        {
            get => _images;
            set => SetProperty(ref _images, value);
        }

        public ObservableCollection<Category> Categories
        {
            get => _categories;
            set => SetProperty(ref _categories, value);
        }

        // Frozen, as are the loaded colours, so writes off the UI thread (MoveAlbum) can read them.
        public ObservableCollection<SolidColorBrush> AvailableColors { get; } =
            new ObservableCollection<SolidColorBrush>(CategoryColors.Select(color => (SolidColorBrush)new SolidColorBrush(color).GetAsFrozen()));
    }
}
