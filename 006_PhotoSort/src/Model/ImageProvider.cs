/*
 * Serves pages of ImageObject items from the active album of the MainViewModel singleton, sleeping
 * for the fetch delay before each call. The total count is fixed by the constructor and never read
 * from the album.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading;
using PhotoSort.Model.Interface;
using PhotoSort.ViewModel.ViewModels;

namespace PhotoSort.Model
{
    public class ImageProvider : IItemsProvider<ImageObject>
    {
        readonly int _count;
        readonly int _fetchDelay;
        public ImageProvider(int count, int fetchDelay)
        {
            _count = count;
            _fetchDelay = fetchDelay;
        }

        /// <summary>
        /// Retrieves the total number of items
        /// </summary>
        public int FetchCount()
        {
            Thread.Sleep(_fetchDelay);
            return _count;
        }

        /// <summary>
        /// Retrieves a range of items.
        /// </summary>
        public ObservableCollection<ImageObject> FetchRange(int startIndex, int count)
        {
            Thread.Sleep(_fetchDelay);
            var collection = new ObservableCollection<ImageObject>();
            for (var i = startIndex; i < startIndex + count; i++)
            {
                // The range stops at the end of the album. For example, startIndex 90 and count 20
                // on a 95-image album return 5 items.
                if (i >= MainViewModel.Instance.ActiveAlbum.Images.Count) break;

                collection.Add(MainViewModel.Instance.ActiveAlbum.Images[i]);

            }
            return collection;
        }
    }
}
