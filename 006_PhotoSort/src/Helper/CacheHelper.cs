using System.IO;
using System.Linq;
using PhotoSort.Model;
using PhotoSort.ViewModel.ViewModels;

namespace PhotoSort.Helper
{
    public static class CacheHelper
    {
        /// <summary>
        /// Deletes the thumbnails of the album's images, and the cache subfolders left empty (the
        /// cache folder itself stays). A thumbnail that another album still lists is kept, since an
        /// image imported into two albums shares one thumbnail.
        /// </summary>
        public static void DeleteAlbumCache(string cacheFolder, Album album)
        {
            var cacheRoot = Path.GetFullPath(cacheFolder);
            var usedElsewhere = MainViewModel.Instance.Albums
                .Where(other => other.Id != album.Id)
                .SelectMany(other => other.Images)
                .Select(image => image.ThumbnailPath)
                .ToHashSet();

            foreach (var image in album.Images)
            {
                if (string.IsNullOrEmpty(image.ThumbnailPath) || usedElsewhere.Contains(image.ThumbnailPath))
                    continue;
                var thumbnail = Path.GetFullPath(image.ThumbnailPath);
                if (!File.Exists(thumbnail))
                    continue;

                File.Delete(thumbnail);
                var folder = Path.GetDirectoryName(thumbnail);
                if (folder != cacheRoot && Directory.Exists(folder) && !Directory.EnumerateFileSystemEntries(folder).Any())
                    Directory.Delete(folder);
            }
        }
    }
}
