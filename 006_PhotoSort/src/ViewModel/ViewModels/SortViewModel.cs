using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using AlbeLix.Commands;
using AlbeLix.ViewModels;
using Ookii.Dialogs.Wpf;
using PhotoSort.Helper;
using PhotoSort.Model;
using PhotoSort.Model.Mediator;
using PhotoSort.Resources.Images;
using PhotoSort.Tasks.Commands;
using PhotoSort.View.Views;

namespace PhotoSort.ViewModel.ViewModels
{
    /// <summary>
    /// Sorting of the active album's images: the shown view (new album, grid or expanded), the
    /// filter, favourites, categories, rotation, deletion and the import of files.
    /// </summary>
    public class SortViewModel : BaseViewModel
    {
        private readonly SavedAlbumsHelper savedAlbumsHelper = new SavedAlbumsHelper();
        private readonly Category noFilter = new Category { Icon = new no_filter_icon() };
        private readonly Category favoritesFilter = new Category { Icon = new filter_fav_icon() };
        private readonly Category noCategoryFilter = new Category { Icon = new no_category_icon() };

        private UserControl _activeView;
        private ImageObject _activeItem;
        private bool _isImportActive;
        private int _importProgress;
        private SortMode _sortMode = SortMode.EMPTY;
        private Category _selectedFilter;
        private List<ImageObject> lastDeletedImages = new List<ImageObject>();
        private Album importAlbum;
        private CancellationTokenSource importCancellation;

        public UserControl ActiveView
        {
            get => _activeView;
            set
            {
                SetProperty(ref _activeView, value);
                SortMode = value is ExpandedSortView ? SortMode.EXPANDED : value is SortView ? SortMode.GRID : SortMode.EMPTY;
            }
        }

        public ImageObject ActiveItem
        {
            get => _activeItem;
            set => SetProperty(ref _activeItem, value);
        }

        public bool IsImportActive
        {
            get => _isImportActive;
            set => SetProperty(ref _isImportActive, value);
        }

        public int ImportProgress
        {
            get => _importProgress;
            set => SetProperty(ref _importProgress, value);
        }

        public SortMode SortMode
        {
            get => _sortMode;
            private set => SetProperty(ref _sortMode, value);
        }

        /// <summary>
        /// The filter entries (no filter, favourites, no category) followed by the categories of
        /// the active album.
        /// </summary>
        public ObservableCollection<Category> FilterCriteria { get; } = new ObservableCollection<Category>();

        /// <summary>
        /// The favourites filter entry; exporting it exports the favourites.
        /// </summary>
        internal Category FavoritesFilter => favoritesFilter;

        /// <summary>
        /// Filters the default view of the active album's images, which every list bound to
        /// ActiveAlbum.Images shows.
        /// </summary>
        public Category SelectedFilter
        {
            get => _selectedFilter;
            set
            {
                SetProperty(ref _selectedFilter, value);
                var album = MainViewModel.Instance.ActiveAlbum;
                if (album != null)
                    CollectionViewSource.GetDefaultView(album.Images).Filter = IsShownByFilter;
            }
        }

        public ICommand SetFavoriteCommand { get; }
        public ICommand AssignCategoryCommand { get; }
        public ICommand UnassignCategoryCommand { get; }
        public ICommand DeleteImageCommand { get; }
        public ICommand UndoDeleteCommand { get; }
        public ICommand RotateLeftCommand { get; }
        public ICommand RotateRightCommand { get; }
        public ICommand ShowGridViewCommand { get; }
        public ICommand ShowExpandedViewCommand { get; }
        public ICommand ImportFolderCommand { get; }
        public ICommand NextImageCommand { get; }
        public ICommand PreviousImageCommand { get; }

        public SortViewModel()
        {
            SetFavoriteCommand = new RelayCommand(parameter => SetFavorite(parameter is ImageObject image ? new List<ImageObject> { image } : GetSelectedImages().ToList()));
            AssignCategoryCommand = new RelayCommand(parameter => AssignCategory((Category)parameter, GetSelectedImages().ToList()));
            UnassignCategoryCommand = new RelayCommand(parameter => UnassignCategory((Category)parameter, GetSelectedImages().ToList()));
            DeleteImageCommand = new RelayCommand(parameter => DeleteImages(GetSelectedImages().ToList()));
            UndoDeleteCommand = new RelayCommand(parameter => UndoDelete(), parameter => lastDeletedImages.Count > 0);
            RotateLeftCommand = new AsyncCommand(parameter => Rotate(270, GetSelectedImages().ToList()));
            RotateRightCommand = new AsyncCommand(parameter => Rotate(90, GetSelectedImages().ToList()));
            ShowGridViewCommand = new RelayCommand(parameter => ActiveView = new SortView());
            ShowExpandedViewCommand = new RelayCommand(parameter => ActiveView = new ExpandedSortView());
            ImportFolderCommand = new AsyncCommand(parameter => ImportFolder());
            NextImageCommand = new RelayCommand(parameter => MoveActiveItem(1));
            PreviousImageCommand = new RelayCommand(parameter => MoveActiveItem(-1));
        }

        #region Album and filter

        /// <summary>
        /// Called when another album becomes active: the new album view is dropped so the container
        /// picks the view for the album, and the filter starts without restriction.
        /// </summary>
        internal void OnActiveAlbumChanged(Album album)
        {
            if (ActiveView is NewAlbumView)
                ActiveView = null;
            ActiveItem = null;
            UpdateFilterCriteria(album);
            SelectedFilter = noFilter;
        }

        internal void UpdateFilterCriteria(Album album)
        {
            var selected = SelectedFilter;
            FilterCriteria.Clear();
            FilterCriteria.Add(noFilter);
            FilterCriteria.Add(favoritesFilter);
            FilterCriteria.Add(noCategoryFilter);
            if (album != null)
                foreach (var category in album.Categories)
                    FilterCriteria.Add(category);
            // A deleted category no longer filters.
            SelectedFilter = FilterCriteria.Contains(selected) ? selected : noFilter;
        }

        private bool IsShownByFilter(object item)
        {
            var image = (ImageObject)item;
            if (SelectedFilter == null || SelectedFilter == noFilter)
                return true;
            if (SelectedFilter == favoritesFilter)
                return image.IsFavorite;
            if (SelectedFilter == noCategoryFilter)
                return !image.HasAssignedCategory;
            return image.AssignedCategories.Any(category => category.Id == SelectedFilter.Id);
        }

        /// <summary>
        /// Applies the filter again after images changed, so an image that no longer matches leaves
        /// the view.
        /// </summary>
        private void RefreshFilter()
        {
            var album = MainViewModel.Instance.ActiveAlbum;
            if (album != null)
                CollectionViewSource.GetDefaultView(album.Images).Refresh();
        }

        /// <summary>
        /// The selected images of the active album that the filter shows; in the expanded view
        /// without a selection the image shown.
        /// </summary>
        internal IEnumerable<ImageObject> GetSelectedImages()
        {
            var album = MainViewModel.Instance.ActiveAlbum;
            if (album == null)
                return Enumerable.Empty<ImageObject>();
            var selected = album.Images.Where(image => image.IsSelected && IsShownByFilter(image)).ToList();
            if (selected.Count == 0 && ActiveItem != null && album.Images.Contains(ActiveItem) && IsShownByFilter(ActiveItem))
                selected.Add(ActiveItem);
            return selected;
        }

        private void MoveActiveItem(int step)
        {
            var album = MainViewModel.Instance.ActiveAlbum;
            if (album == null)
                return;
            var shown = CollectionViewSource.GetDefaultView(album.Images).Cast<ImageObject>().ToList();
            if (shown.Count == 0)
                return;
            int index = shown.IndexOf(ActiveItem) + step;
            if (index < 0 || index >= shown.Count)
                return;
            foreach (var image in album.Images)
                image.IsSelected = false;
            shown[index].IsSelected = true;
            ActiveItem = shown[index];
        }

        #endregion

        #region Favourites and categories

        /// <summary>
        /// Marks all given images as favourites, or unmarks them when all already are.
        /// </summary>
        internal void SetFavorite(List<ImageObject> images)
        {
            if (images.Count == 0)
                return;
            bool isFavorite = images.Any(image => !image.IsFavorite);
            foreach (var image in images)
                image.IsFavorite = isFavorite;
            if (images.Count == 1)
                savedAlbumsHelper.AddOrUpdateImage(images[0]);
            else
                savedAlbumsHelper.AddOrUpdateImages(images);
            RefreshFilter();
        }

        internal void AssignCategory(Category category, List<ImageObject> images)
        {
            var changed = images.Where(image => !image.AssignedCategories.Any(assigned => assigned.Id == category.Id)).ToList();
            if (changed.Count == 0)
                return;
            foreach (var image in changed)
                image.AssignedCategories.Add(category);
            // Only the links are written; the stored hasAssignedCategory flag is derived again
            // from the links when the album is loaded.
            savedAlbumsHelper.UpdateImageAssociatedCategories(changed);
            RefreshFilter();
        }

        private void UnassignCategory(Category category, List<ImageObject> images)
        {
            var changed = images.Where(image => image.AssignedCategories.Remove(category)).ToList();
            if (changed.Count == 0)
                return;
            // The whole image is written, so the stored flag follows when the last category went.
            savedAlbumsHelper.AddOrUpdateImages(changed);
            RefreshFilter();
        }

        #endregion

        #region Delete and rotate

        private void DeleteImages(List<ImageObject> images)
        {
            var album = MainViewModel.Instance.ActiveAlbum;
            if (album == null || images.Count == 0)
                return;
            var shown = CollectionViewSource.GetDefaultView(album.Images).Cast<ImageObject>().ToList();
            var next = shown.Skip(shown.IndexOf(images.Last()) + 1).FirstOrDefault(image => !images.Contains(image))
                       ?? shown.LastOrDefault(image => !images.Contains(image));

            foreach (var image in images)
            {
                image.IsSelected = false;
                album.Images.Remove(image);
                savedAlbumsHelper.RemoveImage(image);
            }
            lastDeletedImages = images;

            // The expanded view goes on with the next image.
            if (images.Contains(ActiveItem))
            {
                ActiveItem = next;
                if (next != null)
                    next.IsSelected = true;
            }
        }

        /// <summary>
        /// Puts the images of the last delete back into their album and the database.
        /// </summary>
        private void UndoDelete()
        {
            var images = lastDeletedImages;
            lastDeletedImages = new List<ImageObject>();
            images = images.Where(image => MainViewModel.Instance.Albums.Contains(image.AssociatedAlbum)).ToList();
            foreach (var image in images)
                image.AssociatedAlbum.Images.Add(image);
            savedAlbumsHelper.UndoRemoveImages(images);
            RefreshFilter();
        }

        /// <summary>
        /// Turns the image files (upright by EXIF first), then creates their thumbnails again under
        /// the same path and reloads them past the image cache.
        /// </summary>
        private async Task Rotate(int degree, List<ImageObject> images)
        {
            foreach (var image in images)
            {
                await Task.Run(() => ThumbnailCreator.RotateImage(degree, image.FilePath));
                image.ThumbnailPath = await ThumbnailCreator.CreateThumbnail(image.FilePath, CancellationToken.None, true, true);
                image.ForceReload = true;
                image.ThumbnailImage = ThumbnailCreator.LoadThumbNail(image, true);
                savedAlbumsHelper.AddOrUpdateImage(image);
                if (image == ActiveItem)
                    OnPropertyChanged(nameof(ActiveItem));
            }
        }

        #endregion

        #region Import

        private async Task ImportFolder()
        {
            var dialog = new VistaFolderBrowserDialog();
            if (dialog.ShowDialog() == true)
                await ImportFiles(new[] { dialog.SelectedPath });
        }

        /// <summary>
        /// Imports image files, and the images directly inside dropped folders, into the active
        /// album: a thumbnail is created for each, files the album already holds and files without
        /// a thumbnail are left out. The main window shows the import animation meanwhile.
        /// </summary>
        internal async Task ImportFiles(IEnumerable<string> paths)
        {
            var album = MainViewModel.Instance.ActiveAlbum;
            // One import at a time; IsImportActive follows only once the main window handled the start.
            if (album == null || importAlbum != null)
                return;

            var files = paths.SelectMany(path => Directory.Exists(path) ? Directory.GetFiles(path) : new[] { path })
                .Where(file => ImageFormatHelper.IsSupportedFormat(Path.GetExtension(file)))
                .Where(file => !album.Images.Any(image => image.FilePath == file))
                .ToList();

            importAlbum = album;
            importCancellation = new CancellationTokenSource();
            var cancellationToken = importCancellation.Token;
            ImportProgress = 0;
            Mediator.Instance.NotifyColleagues(MediatorToken.StartImportLoadingAnimation);
            var imported = new List<ImageObject>();
            try
            {
                for (int i = 0; i < files.Count && !cancellationToken.IsCancellationRequested; i++)
                {
                    var thumbnailPath = await ThumbnailCreator.CreateThumbnail(files[i], cancellationToken);
                    ImportProgress = (int)Math.Round(100d * (i + 1) / files.Count);
                    if (string.IsNullOrEmpty(thumbnailPath) || cancellationToken.IsCancellationRequested)
                        continue;
                    var image = new ImageObject(files[i], thumbnailPath, false, false, album);
                    album.Images.Add(image);
                    imported.Add(image);
                }
                if (!cancellationToken.IsCancellationRequested)
                {
                    // Images deleted while the import ran are not stored.
                    imported = imported.Where(album.Images.Contains).ToList();
                    await Task.Run(() => savedAlbumsHelper.AddOrUpdateImages(imported));
                    savedAlbumsHelper.Save();
                }
            }
            finally
            {
                importAlbum = null;
                Mediator.Instance.NotifyColleagues(MediatorToken.StopImportLoadingAnimation);
            }

            // The album is sorted from now on, so the new album view makes way for the grid.
            if (ActiveView is NewAlbumView && album == MainViewModel.Instance.ActiveAlbum && album.Images.Count > 0)
                ActiveView = new SortView();
        }

        /// <summary>
        /// Stops a running import into the album, which is being deleted.
        /// </summary>
        internal void CancelImport(Album album)
        {
            if (importAlbum == album)
                importCancellation.Cancel();
        }

        #endregion
    }
}
