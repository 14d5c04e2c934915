/*
 * Stores the app's albums, categories and images in a SQLite database file in the application's
 * local data folder, through the static SQLite helper. Every public method takes the same static
 * lock, so calls from any instance or thread run one at a time, and each call opens its own
 * connection. No method throws: exceptions are logged, Load then returns null, and the write
 * methods simply return. Most write methods stamp the database's last change before writing, and
 * Save also reports album, image and category counts as telemetry.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using AlbeLix.Helper;
using MinoDor;
using AbTelemetry;
using PhotoSort.Model;
using PhotoSort.ViewModel.ViewModels;

namespace PhotoSort.Helper
{
    /// <summary>
    /// load manager for saved albums
    /// </summary>
    public class SavedAlbumsHelper
    {
        /// <summary>
        /// Static, so every instance of this class and of any subclass shares one lock.
        /// </summary>
        protected static readonly object Lock = new object();

        private string dbPath;


        public SavedAlbumsHelper()
        {
            // The file name is fixed; only the folder depends on the application information.
            this.dbPath = Path.Combine(ApplicationPathHelper.GetApplicationLocalAppDataPath(AbstractApplication.AppInformation), @"albums.sqlite");
        }

        /// <summary>
        /// Loads saved albums
        /// </summary>
        public SavedAlbums Load()
        {
            lock (Lock)
            {
                try
                {
                    // Any exception ends in a null result, so callers must handle null.
                    return SQLite.LoadDB(this.dbPath);
                }
                catch (Exception e)
                {
                    AbstractApplication.Log.Error(e.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Sends usage counts and updates the last change of the database
        /// </summary>
        public void Save()
        {
            lock (Lock)
            {
                try
                {
                    int countImages = 0;
                    int countCategories = 0;
                    // When Albums is null, the telemetry is skipped, but the last-change stamp
                    // below is still written.
                    if (MainViewModel.Instance.Albums != null)
                    {
                        foreach (var album in MainViewModel.Instance.Albums)
                        {
                            // Albums with null Images or Categories add nothing, e.g. albums with
                            // 10 and 5 images report an ImageCount of 15.
                            if (album.Images != null)
                                countImages += album.Images.Count;
                            if (album.Categories != null)
                                countCategories += album.Categories.Count;
                        }

                        // AlbumCount counts every album, including those with null or empty image
                        // lists.
                        AbTelemetryFacade.AddLocalEventTelemetry("UsageData", "AlbumCount", null, MainViewModel.Instance.Albums.Count);
                        AbTelemetryFacade.AddLocalEventTelemetry("UsageData", "ImageCount", null, countImages);
                        AbTelemetryFacade.AddLocalEventTelemetry("UsageData", "CategoryCount", null, countCategories);
                        AbTelemetryFacade.SendLocalTelemetry(false);
                    }


                    // Every write method opens its own connection under the lock and closes it; an
                    // exception is only logged, and the connection is disposed all the same.
                    using var connection = SQLite.Connect(this.dbPath);
                    SQLite.UpdateDBLastChange(connection);
                    connection.Close();
                }
                catch (Exception e)
                {
                    AbstractApplication.Log.Error(e.Message);
                }
            }
        }

        public void AddItem(Album album)
        {
            lock (Lock)
            {
                try
                {
                    // Writes the album row only; unlike most methods here, it does not update the
                    // last-change stamp.
                    using var connection = SQLite.Connect(this.dbPath);
                    SQLite.AddUpdateAlbum(album, connection);
                    connection.Close();
                }
                catch (Exception e)
                {
                    AbstractApplication.Log.Error(e.Message);
                }
            }
        }

        public void RemoveItem(Album album)
        {
            lock (Lock)
            {
                try
                {
                    // Also skips the last-change stamp.
                    using var connection = SQLite.Connect(this.dbPath);
                    SQLite.DeleteAlbum(album, connection);
                    connection.Close();
                    // The album cache is deleted only after the database delete returned; if that
                    // delete throws, the cache stays in place.
                    CacheHelper.DeleteAlbumCache(App.Settings.CacheFolder, album);
                }
                catch (Exception e)
                {
                    AbstractApplication.Log.Error(e.Message);
                }
            }
        }

        public void RemoveImage(ImageObject image)
        {
            lock (Lock)
            {
                try
                {
                    // Deletes one image row, again without updating the last-change stamp.
                    using var connection = SQLite.Connect(this.dbPath);
                    SQLite.DeleteImage(image, connection);
                    connection.Close();
                }
                catch (Exception e)
                {
                    AbstractApplication.Log.Error(e.Message);
                }
            }
        }

        public void AddOrUpdateCategory(Album album, Category category)
        {
            lock (Lock)
            {
                try
                {
                    using var connection = SQLite.Connect(this.dbPath);
                    SQLite.UpdateDBLastChange(connection);
                    // The category is written with a link to the given album.
                    SQLite.AddUpdateCategory(category, album, connection);
                    connection.Close();
                }
                catch (Exception e)
                {
                    AbstractApplication.Log.Error(e.Message);
                }
            }
        }

        public void RemoveCategory(Category category)
        {
            lock (Lock)
            {
                try
                {
                    using var connection = SQLite.Connect(this.dbPath);
                    SQLite.UpdateDBLastChange(connection);
                    SQLite.DeleteCategory(category, connection);
                    connection.Close();
                }
                catch (Exception e)
                {
                    AbstractApplication.Log.Error(e.Message);
                }
            }
        }

        public void UpdateItem(Album album)
        {
            lock (Lock)
            {
                try
                {
                    using var connection = SQLite.Connect(this.dbPath);
                    SQLite.UpdateDBLastChange(connection);
                    // Writes every album held by the main view model, each followed by its
                    // categories and then its images, over a copy made by ToList; a null Albums
                    // list throws there and is only logged.
                    var list = MainViewModel.Instance.Albums.ToList();
                    foreach (Album item in list)
                    {
                        SQLite.AddUpdateAlbum(item, connection);
                        // An album without a category or image list is written without it.
                        foreach (var category in item.Categories ?? Enumerable.Empty<Category>())
                        {
                            SQLite.AddUpdateCategory(category, item, connection);
                        }
                        foreach (var image in item.Images ?? Enumerable.Empty<ImageObject>())
                        {
                            SQLite.AddUpdateImage(image, item, connection);
                        }
                    }
                    connection.Close();
                }
                catch (Exception e)
                {
                    AbstractApplication.Log.Error(e.Message);
                }
            }
        }

        public void UpdateAlbumName(Album album)
        {
            lock (Lock)
            {
                try
                {
                    using var connection = SQLite.Connect(this.dbPath);
                    SQLite.UpdateDBLastChange(connection);
                    // Same calls as AddUpdateAlbum: the stamp, then the whole album row.
                    SQLite.AddUpdateAlbum(album, connection);
                    connection.Close();
                }
                catch (Exception e)
                {
                    AbstractApplication.Log.Error(e.Message);
                }
            }
        }

        public void AddOrUpdateImage(ImageObject image)
        {
            lock (Lock)
            {
                try
                {
                    using var connection = SQLite.Connect(this.dbPath);
                    SQLite.UpdateDBLastChange(connection);
                    // The image is written under image.AssociatedAlbum, so that must be set before
                    // the call.
                    SQLite.AddUpdateImage(image, image.AssociatedAlbum, connection);
                    connection.Close();
                }
                catch (Exception e)
                {
                    AbstractApplication.Log.Error(e.Message);
                }
            }
        }

        public void AddUpdateAlbum(Album album)
        {
            lock (Lock)
            {
                try
                {
                    using var connection = SQLite.Connect(this.dbPath);
                    SQLite.UpdateDBLastChange(connection);
                    SQLite.AddUpdateAlbum(album, connection);
                    connection.Close();
                }
                catch (Exception e)
                {
                    AbstractApplication.Log.Error(e.Message);
                }
            }
        }

        public void UndoRemoveImages(System.Collections.Generic.List<ImageObject> images)
        {
            lock (Lock)
            {
                try
                {
                    using var connection = SQLite.Connect(this.dbPath);
                    SQLite.UpdateDBLastChange(connection);
                    // All images share one connection; an exception partway stops the loop, and
                    // later images are not processed.
                    foreach (var image in images)
                    {
                        SQLite.UndoRemoveImage(image, connection);
                    }
                    connection.Close();
                }
                catch (Exception e)
                {
                    AbstractApplication.Log.Error(e.Message);
                }
            }
        }

        public void UpdateImageAssociatedCategories(System.Collections.Generic.List<ImageObject> images)
        {
            lock (Lock)
            {
                try
                {
                    using var connection = SQLite.Connect(this.dbPath);
                    SQLite.UpdateDBLastChange(connection);
                    // Each image is passed on its own to SQLite.UpdateImageAssociatedCategories
                    // over the shared connection.
                    foreach (var image in images)
                    {
                        SQLite.UpdateImageAssociatedCategories(image, connection);
                    }
                    connection.Close();
                }
                catch (Exception e)
                {
                    AbstractApplication.Log.Error(e.Message);
                }
            }
        }

        public void AddOrUpdateImages(System.Collections.Generic.List<ImageObject> images)
        {
            lock (Lock)
            {
                try
                {
                    using var connection = SQLite.Connect(this.dbPath);
                    SQLite.UpdateDBLastChange(connection);
                    foreach (var image in images)
                    {
                        // Each image is written under its own AssociatedAlbum, so one batch may
                        // span several albums.
                        SQLite.AddUpdateImage(image, image.AssociatedAlbum, connection);
                    }
                    connection.Close();
                }
                catch (Exception e)
                {
                    AbstractApplication.Log.Error(e.Message);
                }
            }
        }
    }
}
