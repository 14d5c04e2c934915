using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Media.Imaging;
using PhotoSort.Helper;
using PhotoSort.ViewModel.ObservableComponent;

namespace PhotoSort.Model
{
    /// <summary>
    /// One imported image of an album with its cached thumbnail, favourite mark and categories.
    /// </summary>
    public class ImageObject : ObservableObject
    {
        private string _thumbnailPath;
        private BitmapImage _thumbnailImage;
        private bool _isLoadingThumbnail;
        private bool _hasAssignedCategory;
        private bool _isFavorite;
        private bool _isSelected;

        /// <summary>
        /// Database id; -1 until the image is stored.
        /// </summary>
        public long Id { get; set; } = -1;

        public string FilePath { get; set; }

        public string ThumbnailPath
        {
            get => _thumbnailPath;
            set => SetProperty(ref _thumbnailPath, value);
        }

        /// <summary>
        /// Read from the thumbnail file on first use, so only the thumbnails shown are loaded.
        /// </summary>
        public BitmapImage ThumbnailImage
        {
            get
            {
                // LoadThumbNail reads this property itself, so the nested read returns the field.
                if (_thumbnailImage == null && !_isLoadingThumbnail)
                {
                    _isLoadingThumbnail = true;
                    _thumbnailImage = ThumbnailCreator.LoadThumbNail(this);
                    _isLoadingThumbnail = false;
                }
                return _thumbnailImage;
            }
            set => SetProperty(ref _thumbnailImage, value);
        }

        /// <summary>
        /// Follows AssignedCategories: true as soon as one category is assigned.
        /// </summary>
        public bool HasAssignedCategory
        {
            get => _hasAssignedCategory;
            set => SetProperty(ref _hasAssignedCategory, value);
        }

        public bool IsFavorite
        {
            get => _isFavorite;
            set => SetProperty(ref _isFavorite, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        /// <summary>
        /// Set when the thumbnail file was rewritten under the same path; the next load then
        /// bypasses the image cache.
        /// </summary>
        public bool ForceReload { get; set; }

        public ObservableCollection<Category> AssignedCategories { get; } = new ObservableCollection<Category>();

        public Album AssociatedAlbum { get; set; }

        public ImageObject(string filePath, string thumbnailPath, bool hasAssignedCategory, bool isFavorite, Album associatedAlbum)
        {
            FilePath = filePath;
            _thumbnailPath = thumbnailPath;
            _hasAssignedCategory = hasAssignedCategory;
            _isFavorite = isFavorite;
            AssociatedAlbum = associatedAlbum;
            AssignedCategories.CollectionChanged += AssignedCategoriesChanged;
        }

        private void AssignedCategoriesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            HasAssignedCategory = AssignedCategories.Count > 0;
        }
    }
}
