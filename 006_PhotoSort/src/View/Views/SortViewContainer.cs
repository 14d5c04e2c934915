/*
 * A user control that hosts the sort area and binds to the shared main view model singleton. Its
 * constructor decides which view the sort view model shows. A new album always gets a fresh
 * new-album view; otherwise a fresh instance replaces a sort view or an expanded view of the same
 * kind, and a null view becomes a sort view. Drag-over and drop events on the control are
 * forwarded to a helper together with the sort view model.
 */
using AbLanguage;
using PhotoSort.Bootstrap;
using PhotoSort.Helper;
using PhotoSort.Resources.Images;
using PhotoSort.ViewModel.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace PhotoSort.View.Views
{
    /// <summary>
    /// Interactions logic for SortViewContainer.xaml
    /// </summary>
    public partial class SortViewContainer : UserControl
    {
        #region Class Members

        private Dispatcher dispatcher;

        /// <summary>
        /// These FindResource lookups run when the object is constructed, before
        /// InitializeComponent, so the keys must be resolvable from application resources, and a
        /// missing key throws.
        /// </summary>
        private Brush EnabledBrush = Application.Current.FindResource("ToggleButton.Enabled") as Brush;
        private Brush DisabledBrush = Application.Current.FindResource("ToggleButton.Disabled") as Brush;
        #endregion

        #region Construtor

        public SortViewContainer(bool isNewAlbum)
        {
            // DataContext is set before InitializeComponent so that the XAML bindings resolve
            // against the view model on first load.
            this.DataContext = MainViewModel.Instance;
            this.dispatcher = Dispatcher.CurrentDispatcher;

            if (isNewAlbum == true)
            {
                ((MainViewModel)this.DataContext).SortViewModel.ActiveView = new NewAlbumView();
            }
            else
            {
                // Any other existing view type matches none of these branches and is kept as it
                // is.
                if (((MainViewModel)this.DataContext).SortViewModel.ActiveView is null)
                {
                    ((MainViewModel)this.DataContext).SortViewModel.ActiveView = new SortView();
                }
                else if (((MainViewModel)this.DataContext).SortViewModel.ActiveView.GetType() == typeof(SortView))
                {
                    ((MainViewModel)this.DataContext).SortViewModel.ActiveView = new SortView();

                }
                else if (((MainViewModel)this.DataContext).SortViewModel.ActiveView.GetType() == typeof(ExpandedSortView))
                {
                    ((MainViewModel)this.DataContext).SortViewModel.ActiveView = new ExpandedSortView();
                }
            }
            // InitializeComponent runs after ActiveView is replaced, so the content bound to it
            // shows the new instance from the start.
            InitializeComponent();
        }
        #endregion

        #region Drop Handler
        /// <summary>
        /// ImportFilesDrop
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void ImportFilesDrop(object sender, DragEventArgs e)
        {
            DragDropHelper.DoDrop(sender, e, MainViewModel.Instance.SortViewModel);
        }
        /// <summary>
        /// OnDragOver
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDragOver(object sender, DragEventArgs e)
        {
            // This casts DataContext, while the drop handler reads the singleton. They agree only
            // while DataContext still holds the main view model, and the cast throws if another
            // type was assigned.
            DragDropHelper.DoDragOver(sender, e, ((MainViewModel)this.DataContext).SortViewModel);
        }
        #endregion
    }
}
