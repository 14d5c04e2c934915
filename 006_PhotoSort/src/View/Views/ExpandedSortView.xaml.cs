/*
 * Shows the sort view model's active image at full size and keeps it in step with that view model.
 * Once the DataContext is a MainViewModel, each ActiveItem change on its SortViewModel, while the
 * view is loaded, reads the image file from disk and rotates it by its EXIF orientation. A missing
 * or unreadable file shows a bundled "not available" image instead. On load, the first image of
 * the active album is made active and selected, which drives that same path. A Delete press and
 * release runs the delete command, and drops on the grid go to DragDropHelper.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MinoDor;
using PhotoSort.Helper;
using PhotoSort.Model;
using PhotoSort.ViewModel.ViewModels;

namespace PhotoSort.View.Views
{
    /// <summary>
    /// Interaction logic for ExpandedSortView.xaml
    /// </summary>
    public partial class ExpandedSortView : UserControl
    {
        public ExpandedSortView()
        {
            // Loaded is raised when IsLoaded is already true, so the ActiveItem change made in
            // SetFirstItem passes the IsLoaded check and loads the image.
            Loaded += SetFirstItem;
            InitializeComponent();
        }

        private static readonly object selectionLock = new object();

        /// <summary>
        /// Set only by a Delete key-down seen by this control, so a key-up whose press happened
        /// elsewhere deletes nothing. Key repeat raises several key-downs but only one key-up, so
        /// holding Delete removes one image.
        /// </summary>
        private bool isDeleteDown = false;

        private void OnKeyDownHandler(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                isDeleteDown = true;
            }
        }

        private void OnKeyUpHandler(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete && isDeleteDown is true)
            {
                isDeleteDown = false;
                // Clearing the flag first means each press and release deletes at most once.
                MainViewModel.Instance.SortViewModel.DeleteImageCommand.Execute(this);
            }
        }

        /// <summary>
        /// With an empty album nothing is made active or selected.
        /// </summary>
        private void SetFirstItem(object sender, RoutedEventArgs e)
        {
            if (MainViewModel.Instance.ActiveAlbum.Images.Count > 0)
            {
                // A first image that is already the active one raises no change, so it is shown here.
                if (MainViewModel.Instance.SortViewModel.ActiveItem == MainViewModel.Instance.ActiveAlbum.Images.First())
                    ExpandedSortView_PropertyChanged(MainViewModel.Instance.SortViewModel, new PropertyChangedEventArgs(nameof(SortViewModel.ActiveItem)));
                MainViewModel.Instance.SortViewModel.ActiveItem = MainViewModel.Instance.ActiveAlbum.Images.First();
                MainViewModel.Instance.ActiveAlbum.Images.First().IsSelected = true;
            }
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A view that leaves the window loses its inherited MainViewModel and unsubscribes, so
            // it is not kept alive by the view model; it subscribes again when it comes back.
            if (e.OldValue is MainViewModel oldViewModel)
            {
                oldViewModel.SortViewModel.PropertyChanged -= ExpandedSortView_PropertyChanged;
            }
            if (e.NewValue is MainViewModel mainViewModel)
            {
                mainViewModel.SortViewModel.PropertyChanged += ExpandedSortView_PropertyChanged;
            }
        }

        /// <summary>
        /// Runs for every property change of the subscribed SortViewModel and is also called
        /// directly from SetFirstItem, so the sender is always that view model.
        /// </summary>
        private void ExpandedSortView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A view that left the window (another view or album was shown) loads no more images.
            if (e.PropertyName == "ActiveItem" && IsLoaded)
            {
                var sortViewModel = sender as SortViewModel;

                // A null ActiveItem leaves the image shown before in place.
                if (sortViewModel.ActiveItem != null)
                {
                    if (System.IO.File.Exists(sortViewModel.ActiveItem.FilePath))
                    {
                        try
                        {
                            var orientation = ExifHelper.GetExifOrientation(sortViewModel.ActiveItem.FilePath);
                            // Read at once and past the image cache, so the file stays free to be
                            // rotated and a rotated file is shown anew.
                            var bigImage = new BitmapImage();
                            bigImage.BeginInit();
                            // OnLoad decodes the whole file during EndInit, so read errors land in
                            // the catch below.
                            bigImage.CacheOption = BitmapCacheOption.OnLoad;
                            bigImage.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                            bigImage.UriSource = new Uri(sortViewModel.ActiveItem.FilePath);
                            bigImage.EndInit();
                            BigImage.Source = bigImage;
                            // A LayoutTransform rather than a render transform lets layout use the
                            // rotated size. For example, a portrait photo stored landscape with
                            // Rotate90CW is measured as portrait. The default case resets the
                            // angle so an earlier rotation does not carry over to the next image.
                            switch (orientation)
                            {
                                case ExifOrientation.Rotate90CW:
                                    BigImage.LayoutTransform = new RotateTransform(90);
                                    break;
                                case ExifOrientation.Rotate180:
                                    BigImage.LayoutTransform = new RotateTransform(180);
                                    break;
                                case ExifOrientation.Rotate270CW:
                                    BigImage.LayoutTransform = new RotateTransform(270);
                                    break;
                                default:
                                    BigImage.LayoutTransform = new RotateTransform(0);
                                    break;
                            }
                        }
                        catch (Exception exception)
                        {
                            // If the placeholder cannot be loaded either, the error is swallowed
                            // and the control keeps its current source.
                            AbstractApplication.Log.Error("Cannot load Big Image, loading \"not available\" image instead", exception);
                            try
                            {
                                BigImage.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Images/notavailable.png"));
                            }
                            catch (Exception) { }
                        }
                    }
                    else
                    {
                        try
                        {
                            BigImage.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Images/notavailable.png"));
                        }
                        catch (Exception) { }
                    }
                }
            }
        }

        private void Grid_Drop(object sender, DragEventArgs e)
        {
            // Raises the base drop handling before DragDropHelper acts on the sort view model.
            OnDrop(e);
            DragDropHelper.DoDrop(sender, e, ((MainViewModel)DataContext).SortViewModel);
            // Marking the event handled keeps parent elements from handling the same drop again.
            e.Handled = true;
        }

        private void Grid_DragOver(object sender, DragEventArgs e)
        {
            DragDropHelper.DoDragOver(sender, e, ((MainViewModel)DataContext).SortViewModel);
            e.Handled = true;
        }
    }
}
