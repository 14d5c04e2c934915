/*
 * Handles mouse and drag input for the side menu of albums and their categories, forwarding
 * actions to the MainViewModel singleton and to the SortViewModel on the control's DataContext.
 * Clicking an album toggle marks that album selected and makes it active, and clicking a category
 * or the favorite entry runs the matching command. DragCategoryOnMouseDown records the press
 * point, and DragCategory compares later moves against the system drag distance. A dropped
 * Category reorders the active album's list. The favorite entry drags a plain string marker
 * instead of a Category.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MinoDor;
using PhotoSort.Model;
using PhotoSort.Tasks.Commands;
using PhotoSort.ViewModel.ViewModels;
using UC = System.Windows.Controls;

namespace PhotoSort.View.Controls

{
    public partial class MenuBar : UC.UserControl
    {
        // Where the left button went down on a category, for DragCategory.
        private Point? dragStart;

        //###############
        //# Constructor #
        //###############
        #region Constructor
        public MenuBar()
        {
            InitializeComponent();
        }

        #endregion
        private void Expander_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only a release whose original source is a OneWayToggleButton counts; its DataContext
            // must be an Album, or the cast throws.
            if (e.OriginalSource is FrameworkElement element && element is OneWayToggleButton)
            {
                foreach (var item in MainViewModel.Instance.Albums)
                {
                    // Albums are matched by Name, not by reference: every album with the clicked
                    // name is selected, and all others are cleared.
                    if(item.Name.Equals(((Album)element.DataContext).Name))
                    {
                        item.IsSelected = true;
                    }
                    else
                    {
                        item.IsSelected = false;
                    }
                }
                MainViewModel.Instance.ChangeActiveAlbumCommand.Execute(
                    (Album)element.DataContext);
            }
        }


        //###################
        //# Private Methods #
        //###################
        #region Private Methods
        private void DropCategory(object sender, DragEventArgs e)
        {
            base.OnDrop(e);
            // Only Category payloads are handled. The favorite marker string and any other data
            // are ignored, but e.Handled is still set below.
            if (e.Data.GetDataPresent(typeof(Category)))
            {
                Category data = e.Data.GetData(typeof(Category)) as Category;
                Category to = (Category)((ListViewItem)sender).DataContext;

                int dropIndex = MainViewModel.Instance.ActiveAlbum.Categories.IndexOf(data);
                int targetIndex = MainViewModel.Instance.ActiveAlbum.Categories.IndexOf(to);
                // The target index is taken before removal, so where the item lands depends on
                // direction. Example: with [A,B,C,D], dragging A onto C gives target 2; after
                // removal the list is [B,C,D], and inserting at 2 yields [B,C,A,D]. Dragging D
                // onto B gives [A,D,B,C]. Dropping an item on itself leaves the list unchanged.
                MainViewModel.Instance.ActiveAlbum.Categories.Remove(data);

                MainViewModel.Instance.ActiveAlbum.Categories.Insert(targetIndex, data);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Starts a drag carrying the Category of the item under the mouse once it moved past the
        /// drag distance with the left button held, so a click still assigns. The type checks are
        /// exact, so subclasses of ListViewItem or AlbumCategoryButton start no drag.
        /// </summary>
        private void DragCategory(object sender, MouseEventArgs e)
        {
            // With no recorded press the movement is zero, so no drag starts. dragStart is never
            // cleared, so moves are measured from the last press. Example: if the minimum distance
            // is 4, a press at (10,10) and a move to (13,10) start no drag.
            Vector moved = dragStart.HasValue ? e.GetPosition(null) - dragStart.Value : new Vector();
            if (e.LeftButton == MouseButtonState.Pressed && (Math.Abs(moved.X) > SystemParameters.MinimumHorizontalDragDistance || Math.Abs(moved.Y) > SystemParameters.MinimumVerticalDragDistance))
            {
                DependencyObject button = null;
                Category Category = null;

                if(sender.GetType()== typeof(ListViewItem))
                {
                    button = ((ListViewItem)sender);
                    Category = (Category)((ListViewItem)button).DataContext;
                }
                else if (sender.GetType() == typeof(AlbumCategoryButton))
                {
                    button = ((AlbumCategoryButton)sender);
                    Category = (Category)((AlbumCategoryButton)button).DataContext;
                }
                if (Category != null && button != null)
                {
                    // DoDragDrop blocks until the drop finishes. It carries the Category object
                    // and allows only the Copy effect.
                    DragDrop.DoDragDrop(button, Category, DragDropEffects.Copy);
                }
            }
        }

        /// <summary>
        /// Records the press point for DragCategory. A drag starts here only when the sender is
        /// exactly a Button, and it carries that button's DataContext as the Category.
        /// </summary>
        private void DragCategoryOnMouseDown(object sender, MouseEventArgs e)
        {
            dragStart = e.GetPosition(null);
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DependencyObject button = null;
                Category Category = null;

                // For ListViewItem and AlbumCategoryButton senders the Category is read, but no
                // drag starts here; those wait for DragCategory to see enough movement.
                if (sender.GetType() == typeof(ListViewItem))
                {
                    button = ((ListViewItem)sender);
                    Category = (Category)((ListViewItem)button).DataContext;
                }
                else if (sender.GetType() == typeof(AlbumCategoryButton))
                {
                    button = ((AlbumCategoryButton)sender);
                    Category = (Category)((AlbumCategoryButton)button).DataContext;
                }
                else if(sender.GetType()==typeof(Button))
                {
                    button = ((Button)sender);
                    Category = (Category)((Button)button).DataContext;

                    if (Category != null && button != null)
                    {
                        DragDrop.DoDragDrop(button, Category, DragDropEffects.Copy);
                    }
                }
            }
        }

        private void DragFav(object sender, MouseEventArgs e)
        {
            // No distance threshold applies here, so any move with the left button held starts the
            // drag. The payload is the string "fave_item".
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DependencyObject button = ((Border)sender);
                DragDrop.DoDragDrop(button, "fave_item", DragDropEffects.Copy);
            }
        }

        private void ClickFave(object sender, MouseButtonEventArgs e)
        {
            // Assumes the DataContext is a MainViewModel; the command runs with no parameter.
            var viewmodel = ((MainViewModel)DataContext);
            viewmodel.SortViewModel.SetFavoriteCommand.Execute(null);
        }

        private void ClickCategory(object sender, MouseButtonEventArgs e)
        {
            var viewmodel = ((MainViewModel)DataContext);
            // The sender must be an AlbumCategoryButton, or the cast throws; its DataContext
            // becomes the command parameter.
            viewmodel.SortViewModel.AssignCategoryCommand.Execute(((AlbumCategoryButton)sender).DataContext);
        }
        #endregion
    }
}
