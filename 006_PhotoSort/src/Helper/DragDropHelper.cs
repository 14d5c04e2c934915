using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PhotoSort.Model;
using PhotoSort.ViewModel.ViewModels;

namespace PhotoSort.Helper
{
    /// <summary>
    /// Drop handling of the sort views: files from the explorer are imported into the active album,
    /// a category dragged from the menu bar is assigned and the favourite ("fave_item") is set.
    /// </summary>
    public static class DragDropHelper
    {
        private const string FavoriteItem = "fave_item";

        public static void DoDragOver(object sender, DragEventArgs e, SortViewModel sortViewModel)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effects = MainViewModel.Instance.ActiveAlbum != null && !sortViewModel.IsImportActive ? DragDropEffects.Copy : DragDropEffects.None;
            else if (e.Data.GetDataPresent(typeof(Category)) || FavoriteItem.Equals(e.Data.GetData(DataFormats.StringFormat)))
                e.Effects = DragDropEffects.Copy;
            else
                e.Effects = DragDropEffects.None;
        }

        public static void DoDrop(object sender, DragEventArgs e, SortViewModel sortViewModel)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                _ = sortViewModel.ImportFiles((string[])e.Data.GetData(DataFormats.FileDrop));
                return;
            }

            var targets = GetTargetImages(e, sortViewModel);
            if (targets.Count == 0)
                return;

            if (e.Data.GetDataPresent(typeof(Category)))
                sortViewModel.AssignCategory((Category)e.Data.GetData(typeof(Category)), targets);
            else if (FavoriteItem.Equals(e.Data.GetData(DataFormats.StringFormat)))
                sortViewModel.SetFavorite(targets);
        }

        /// <summary>
        /// A drop on an image that is not selected affects only that image; a drop on a selected
        /// image or beside the images affects all selected images.
        /// </summary>
        private static List<ImageObject> GetTargetImages(DragEventArgs e, SortViewModel sortViewModel)
        {
            if ((e.OriginalSource as FrameworkElement)?.DataContext is ImageObject image && !image.IsSelected)
                return new List<ImageObject> { image };
            return sortViewModel.GetSelectedImages().ToList();
        }
    }
}
