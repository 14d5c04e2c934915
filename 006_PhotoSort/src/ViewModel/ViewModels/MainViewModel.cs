using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlbeLix.Commands;
using AlbeLix.ViewModels;
using MinoDor;
using PritaNix.Controls.Dialogs.AbMessageBox;
using PhotoSort.Helper;
using PhotoSort.Model;
using PhotoSort.Model.Mediator;
using PhotoSort.Tasks.Commands;
using PhotoSort.View.Controls;
using PhotoSort.View.Controls.Tutorial;
using PhotoSort.View.Views;

namespace PhotoSort.ViewModel.ViewModels
{
    /// <summary>
    /// The albums of the menu bar, the active album and everything done to albums and categories:
    /// create, rename, delete, move, export, plus settings, FAQ and tutorial.
    /// </summary>
    public class MainViewModel : BaseViewModel
    {
        private static MainViewModel _instance;

        private readonly SavedAlbumsHelper savedAlbumsHelper = new SavedAlbumsHelper();
        private Album _activeAlbum;
        private Visibility _popupVisibility = Visibility.Collapsed;
        private UserControl _mainContent;
        private bool _isExportActive;
        private int _exportProgress;
        private ExportBackgroundWorker export;

        /// <summary>
        /// The one main view model; the app fills it with the saved albums before the main window
        /// binds to it.
        /// </summary>
        public static MainViewModel Instance => _instance ?? (_instance = new MainViewModel());

        public ObservableCollection<Album> Albums { get; } = new ObservableCollection<Album>();

        public Album ActiveAlbum
        {
            get => _activeAlbum;
            set
            {
                if (_activeAlbum != null)
                    _activeAlbum.Categories.CollectionChanged -= CategoriesChanged;
                SetProperty(ref _activeAlbum, value);
                if (_activeAlbum != null)
                    _activeAlbum.Categories.CollectionChanged += CategoriesChanged;
            }
        }

        public SortViewModel SortViewModel { get; } = new SortViewModel();

        /// <summary>
        /// Visible while an internal popup is open, to grey out the window behind it.
        /// </summary>
        public Visibility PopupVisibility
        {
            get => _popupVisibility;
            set => SetProperty(ref _popupVisibility, value);
        }

        /// <summary>
        /// The sort view container of the active album; null while there is no album.
        /// </summary>
        public UserControl MainContent
        {
            get => _mainContent;
            set => SetProperty(ref _mainContent, value);
        }

        public bool IsExportActive
        {
            get => _isExportActive;
            set => SetProperty(ref _isExportActive, value);
        }

        public int ExportProgress
        {
            get => _exportProgress;
            set => SetProperty(ref _exportProgress, value);
        }

        public ICommand ChangeActiveAlbumCommand { get; }
        public ICommand NewAlbumCommand { get; }
        public ICommand RenameAlbumCommand { get; }
        public ICommand DeleteAlbumCommand { get; }
        public ICommand MoveAlbumUpCommand { get; }
        public ICommand MoveAlbumDownCommand { get; }
        public ICommand ExportAlbumCommand { get; }
        public ICommand NewCategoryCommand { get; }
        public ICommand EditCategoryCommand { get; }
        public ICommand DeleteCategoryCommand { get; }
        public ICommand ExportCategoryCommand { get; }
        public ICommand ExportFavoritesCommand { get; }
        public ICommand CancelExportCommand { get; }
        public ICommand OpenSettingsCommand { get; }
        public ICommand OpenFaqCommand { get; }
        public ICommand ShowTutorialCommand { get; }

        private MainViewModel()
        {
            ChangeActiveAlbumCommand = new RelayCommand(parameter => ChangeActiveAlbum((Album)parameter));
            NewAlbumCommand = new AsyncCommand(parameter => NewAlbum());
            RenameAlbumCommand = new AsyncCommand(parameter => RenameAlbum((Album)parameter));
            DeleteAlbumCommand = new RelayCommand(parameter => DeleteAlbum((Album)parameter));
            MoveAlbumUpCommand = new RelayCommand(parameter => MoveAlbum((Album)parameter, -1), parameter => Albums.IndexOf(parameter as Album) > 0);
            MoveAlbumDownCommand = new RelayCommand(parameter => MoveAlbum((Album)parameter, 1), parameter => parameter is Album album && Albums.IndexOf(album) < Albums.Count - 1);
            ExportAlbumCommand = new AsyncCommand(parameter => ExportAlbum((Album)parameter));
            NewCategoryCommand = new AsyncCommand(parameter => NewCategory());
            EditCategoryCommand = new AsyncCommand(parameter => EditCategory((Category)parameter));
            DeleteCategoryCommand = new RelayCommand(parameter => DeleteCategory((Category)parameter));
            ExportCategoryCommand = new AsyncCommand(parameter => ExportCategory((Category)parameter));
            ExportFavoritesCommand = new AsyncCommand(parameter => ExportCategory(SortViewModel.FavoritesFilter));
            CancelExportCommand = new RelayCommand(parameter => export?.Cancel(), parameter => IsExportActive);
            OpenSettingsCommand = new RelayCommand(parameter => OpenSettings());
            OpenFaqCommand = new AsyncCommand(parameter => ShowPopup(new FAQPopup()));
            ShowTutorialCommand = new RelayCommand(parameter => new TutorialPopup { Owner = Application.Current.MainWindow }.ShowDialog());

        }

        //##################
        //# Public Methods #
        //##################
        #region Public Methods

        /// <summary>
        /// Takes the albums loaded from the database (null when loading failed) and activates the
        /// album that was selected last.
        /// </summary>
        public void LoadAlbums(SavedAlbums savedAlbums)
        {
            if (savedAlbums == null)
                return;
            foreach (var album in savedAlbums.Albums)
                Albums.Add(album);
            ChangeActiveAlbum(Albums.FirstOrDefault(album => album.IsSelected) ?? Albums.FirstOrDefault());
        }

        #endregion

        //##########
        //# Albums #
        //##########
        #region Albums

        /// <summary>
        /// Marks the album as the selected one (stored, so the next start opens it) and shows it:
        /// the new album view while it has no images, else the last used sort view.
        /// </summary>
        private void ChangeActiveAlbum(Album album, bool isNewAlbum = false)
        {
            foreach (var item in Albums)
            {
                item.IsSelected = item == album;
                savedAlbumsHelper.AddUpdateAlbum(item);
            }
            ActiveAlbum = album;
            SortViewModel.OnActiveAlbumChanged(album);
            MainContent = album == null ? null : new SortViewContainer(isNewAlbum || album.Images.Count == 0);
        }

        private async Task NewAlbum()
        {
            var popup = new NewAlbumPopup(null, false);
            if (await ShowPopup(popup) != MessageBoxResult.OK)
                return;
            var album = popup.Album;
            album.orderNumber = Albums.Count == 0 ? 0 : Albums.Max(item => item.orderNumber) + 1;
            Albums.Add(album);
            savedAlbumsHelper.AddItem(album);
            ChangeActiveAlbum(album, true);
        }

        private async Task RenameAlbum(Album album)
        {
            if (await ShowPopup(new NewAlbumPopup(album, true)) == MessageBoxResult.OK)
                savedAlbumsHelper.UpdateAlbumName(album);
        }

        private void DeleteAlbum(Album album)
        {
            SortViewModel.CancelImport(album);
            Albums.Remove(album);
            savedAlbumsHelper.RemoveItem(album);
            savedAlbumsHelper.Save();
            if (album == ActiveAlbum)
                ChangeActiveAlbum(Albums.FirstOrDefault());
        }

        /// <summary>
        /// Moves the album one place up (-1) or down (1) and stores the new order of all albums.
        /// </summary>
        private void MoveAlbum(Album album, int step)
        {
            int index = Albums.IndexOf(album);
            Albums.Move(index, index + step);
            for (int i = 0; i < Albums.Count; i++)
                Albums[i].orderNumber = i;
            // UpdateItem writes every album with its categories and images, so it runs beside the UI.
            Task.Run(() => savedAlbumsHelper.UpdateItem(album));
        }

        #endregion

        //##############
        //# Categories #
        //##############
        #region Categories

        private async Task NewCategory()
        {
            if (ActiveAlbum == null)
                return;
            var popup = new CategoryPopup();
            if (await ShowPopup(popup) == MessageBoxResult.OK)
                ActiveAlbum.Categories.Add(popup.NewCategory);
        }

        /// <summary>
        /// The popup changes the category itself when OK is pressed.
        /// </summary>
        private async Task EditCategory(Category category)
        {
            if (await ShowPopup(new CategoryPopup(false, category)) == MessageBoxResult.OK)
                SaveCategories(ActiveAlbum);
        }

        /// <summary>
        /// Removes the category from the album and from every image it was assigned to.
        /// </summary>
        private void DeleteCategory(Category category)
        {
            var images = ActiveAlbum.Images.Where(image => image.AssignedCategories.Remove(category)).ToList();
            ActiveAlbum.Categories.Remove(category);
            savedAlbumsHelper.RemoveCategory(category);
            savedAlbumsHelper.AddOrUpdateImages(images);
        }

        /// <summary>
        /// A new category and the drop of the menu bar (removed, then inserted at the target) both
        /// add to the collection; the filter entries follow every change.
        /// </summary>
        private void CategoriesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SortViewModel.UpdateFilterCriteria(ActiveAlbum);
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Move)
                SaveCategories(ActiveAlbum);
        }

        /// <summary>
        /// Writes all categories of the album in their current order: each write replaces the row
        /// as the newest, and the categories are read back in the order of their rows.
        /// </summary>
        private void SaveCategories(Album album)
        {
            foreach (var category in album.Categories)
                savedAlbumsHelper.AddOrUpdateCategory(album, category);
        }

        #endregion

        //##########
        //# Export #
        //##########
        #region Export

        /// <summary>
        /// The export works on the active album, so the album to export is activated first.
        /// </summary>
        private async Task ExportAlbum(Album album)
        {
            if (album != ActiveAlbum)
                ChangeActiveAlbum(album);
            var popup = new ExportPopup();
            if (await ShowPopup(popup) == MessageBoxResult.OK)
                StartExport(new ExportBackgroundWorker(popup.OutputPath, popup.DoRename));
        }

        /// <summary>
        /// Exports one category of the active album; the favourites filter entry exports the
        /// favourites.
        /// </summary>
        private async Task ExportCategory(Category category)
        {
            var popup = new ExportPopup();
            if (await ShowPopup(popup) == MessageBoxResult.OK)
                StartExport(new ExportBackgroundWorker(popup.OutputPath, popup.DoRename, category));
        }

        private void StartExport(ExportBackgroundWorker worker)
        {
            if (IsExportActive)
                return;
            export = worker;
            ExportProgress = 0;
            IsExportActive = true;
            worker.ExportProgressUpdate = progress => ExportProgress = progress;
            worker.ExportFinished = canceled =>
            {
                IsExportActive = false;
                export = null;
                Mediator.Instance.NotifyColleagues(MediatorToken.StopExportLoadingAnimation, canceled);
            };
            Mediator.Instance.NotifyColleagues(MediatorToken.StartExportLoadingAnimation);
            worker.ExportImages();
        }

        #endregion

        //##########
        //# Popups #
        //##########
        #region Popups

        /// <summary>
        /// Shows the control as popup inside the main window, with the window greyed out behind it.
        /// </summary>
        private async Task<MessageBoxResult> ShowPopup(UserControl popup)
        {
            PopupVisibility = Visibility.Visible;
            try
            {
                return await AbMessageBox.ShowInternalAsync(popup, null, MessageBoxButton.OK);
            }
            finally
            {
                PopupVisibility = Visibility.Collapsed;
            }
        }

        private void OpenSettings()
        {
            new Window
            {
                Content = new SettingsView(),
                Owner = Application.Current.MainWindow,
                Title = AbstractApplication.AppInformation.Title,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            }.ShowDialog();
        }

        #endregion
    }
}
