/*
 * Stores albums, their categories, images and image-to-category links in a SQLite file, and
 * rebuilds that object graph from it. Connect opens the file and builds the schema only when the
 * file did not exist before. LoadDB then reads general info, then the albums, then for each album
 * its categories, images and links, in that order because links are resolved against the album's
 * already loaded categories. Most write methods take an open connection from the caller and end by
 * stamping the LastChanged key in GeneralInfo. Album and category ids are stored as Guid text;
 * image ids are autoincrement integers, with -1 marking an image that was never stored.
 */
using PhotoSort.Extensions.ImageProcessor;
using PhotoSort.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;

namespace PhotoSort.Helper
{
    /// <summary>
    /// Static data-access methods with no instance state; every call works on the connection it is
    /// given.
    /// </summary>
    internal class SQLite
    {
        /// <summary>
        /// Keys of the GeneralInfo key/value table; LastChanged is rewritten by UpdateDBLastChange
        /// after most writes.
        /// </summary>
        public const String GENERAL_INFO_VERSION_KEY = "DbVersion";
        public const String GENERAL_INFO_LAST_CHANGED_KEY = "LastChanged";
        public const String GENERAL_INFO_REVISION_KEY = "DbRevision";
        /// <summary>
        /// Written into GeneralInfo only when the schema is created; LoadDB reads the stored
        /// version back as text without comparing it to these.
        /// </summary>
        public const int CURRENT_DATABASE_VERSION = 1;
        public const int CURRENT_DATABASE_REVISION = 1;

        /// <summary>
        /// Returns an opened connection; if anything throws, the exception is logged, the
        /// connection disposed and the exception thrown on. A null path falls back to
        /// database.sqlite relative to the working directory.
        /// </summary>
        public static SQLiteConnection Connect(String DBPath)
        {
            SQLiteConnection conn = null;
            try
            {
                // Existence is checked before Open because opening the connection creates the
                // file, after which it could no longer be told apart from an existing database.
                Boolean dbCreated = false;

                if (DBPath != null)
                {
                    if (!new FileInfo(DBPath).Exists)
                    {
                        dbCreated = true;
                    }
                    // Version=3 selects the SQLite 3 format in the System.Data.SQLite connection
                    // string.
                    conn = new SQLiteConnection("Data Source=" + DBPath + ";Version=3;");
                }
                else
                {
                    if (!new FileInfo("database.sqlite").Exists)
                    {
                        dbCreated = true;
                    }
                    conn = new SQLiteConnection("Data Source=database.sqlite;Version=3;");
                }
                conn.Open();

                // Only a file that was missing before Open gets the schema; an existing file, even
                // an empty one, is opened without creating tables.
                if (dbCreated)
                {
                    CreateDBTables(conn);
                }
            }
            catch (Exception ex)
            {
                MinoDor.AbstractApplication.Log.Error("Could not connect to Database", ex);
                conn?.Dispose();
                throw;
            }
            return conn;

        }

        // creates new database
        private static void CreateDBTables(SQLiteConnection conn)
        {
            // The keys, the version and revision numbers and the timestamp are formatted into the
            // script text rather than bound as parameters; for example '{0}' and '{1}' become
            // 'DbVersion' and '1'. BEGIN and COMMIT wrap the whole script, so the tables and the
            // three GeneralInfo rows are committed together.
            string sql = string.Format(@"
            BEGIN TRANSACTION;
            CREATE TABLE IF NOT EXISTS 'Album' (
	            'id'	TEXT NOT NULL,
	            'name'	TEXT,
	            'isSelected'	INTEGER,
                'orderNumber'	INTEGER,
	            PRIMARY KEY('id')
            );
            CREATE TABLE IF NOT EXISTS 'Category' (
	            'id'	TEXT NOT NULL,
	            'albumID'	TEXT NOT NULL,
	            'name'	TEXT NOT NULL,
	            'color'	TEXT NOT NULL,
	            'orderNumber'	INTEGER,
	            PRIMARY KEY('id')
            );
            CREATE TABLE 'GeneralInfo' (
                'key'   TEXT UNIQUE,
                'value' TEXT,
	            PRIMARY KEY('key')
            );
            CREATE TABLE IF NOT EXISTS 'Image' (
	            'id'	INTEGER NOT NULL UNIQUE,
	            'albumID'	TEXT NOT NULL,
	            'filePath'	TEXT,
	            'thumbnailPath'	TEXT,
	            'hasAssignedCategory'	INTEGER DEFAULT 0,
	            'isFavorite'	INTEGER DEFAULT 0,
	            PRIMARY KEY('id' AUTOINCREMENT)
            );
            CREATE TABLE IF NOT EXISTS 'ImageCategoryAssoc' (
	            'imageID'	INTEGER,
	            'categoryID'	TEXT
            );
            INSERT INTO GeneralInfo(key,value) VALUES ('{0}', '{1}');
            INSERT INTO GeneralInfo(key,value) VALUES ('{2}', '{3}');
            INSERT INTO GeneralInfo(key,value) VALUES ('{4}', '{5}');
            COMMIT;
            ", GENERAL_INFO_VERSION_KEY, CURRENT_DATABASE_VERSION, GENERAL_INFO_REVISION_KEY, CURRENT_DATABASE_REVISION, GENERAL_INFO_LAST_CHANGED_KEY, GetDateTimeISO8601());

            // ExecuteNonQuery runs every statement of the script in sequence on this one command.
            SQLiteCommand command = conn.CreateCommand();
            command.CommandText = sql;
            command.ExecuteNonQuery();
        }

        // LOAD DATABASE
        public static SavedAlbums LoadDB(string dbPath)
        {
            using SQLiteConnection conn = Connect(dbPath);

            // The connection is disposed when LoadDB returns or throws, and exceptions from
            // Connect or any read reach the caller. General info is read before anything else.
            SavedAlbums savedAlbums = new SavedAlbums();
            GetSavedAlbumsGeneralData(ref savedAlbums, conn);
            savedAlbums.Albums = GetAlbums(conn);

            // Categories must be loaded before the images' links, because
            // GetAssociatedCategoriesForImage maps the stored category ids onto this album's
            // Category objects. A link to a category of another album, or to a deleted category,
            // finds no match and is dropped.
            foreach (Model.Album album in savedAlbums.Albums)
            {
                album.Categories = GetCategories(album, conn);
                album.Images = GetImages(album, conn);
                foreach (ImageObject image in album.Images)
                {
                    foreach (Model.Category category in GetAssociatedCategoriesForImage(image, album.Categories, conn))
                    {
                        // The same Category instances are shared by the album's Categories and by
                        // every image that uses them, so changing a category object is seen
                        // through both.
                        image.AssignedCategories.Add(category);
                    }
                }
            }
            conn.Close();
            return savedAlbums;
        }

        private static void LoadThumbnail(ImageObject image)
        {
            BitmapImage bi = new BitmapImage();
            bi.BeginInit();
            bi.CacheOption = BitmapCacheOption.OnLoad;
            bi.CreateOptions = BitmapCreateOptions.DelayCreation;
            if (!File.Exists(image.ThumbnailPath))
            {
                MinoDor.AbstractApplication.Log.Error("Cannot find Thumbnail path.");
                try
                {
                    bi.UriSource = new Uri("pack://application:,,,/Resources/Images/notavailablethumb.png");
                }
                catch (Exception ex)
                {
                }
            }
            else
            {
                bi.UriSource = new Uri(image.ThumbnailPath);
            }
            if (bi != null)
            {
                bi.EndInit();
                bi.Freeze();
            }
            image.ThumbnailImage = bi;

        }



        // ALBUM METHODS
        public static void AddUpdateAlbum(Album album, SQLiteConnection conn)
        {
            try
            {
                SQLiteCommand command = conn.CreateCommand();
                // INSERT OR REPLACE keys on id, so saving the same album twice overwrites its row
                // instead of adding a second one.
                command.CommandText = "INSERT OR REPLACE INTO Album(id,name,isSelected,orderNumber) VALUES(@id,@name,@isSelected,@orderNumber); ";
                command.Parameters.AddWithValue("@id", album.Id.ToString());
                command.Parameters.AddWithValue("@name", album.Name ?? string.Empty);
                // True binds "1" and false binds "0"; the INTEGER column stores them as integers,
                // and GetAlbums reads them back with GetInt32 and Convert.ToBoolean.
                command.Parameters.AddWithValue("@isSelected", Convert.ToInt32(album.IsSelected).ToString());
                command.Parameters.AddWithValue("@orderNumber", album.orderNumber.ToString());
                command.ExecuteNonQuery();
                UpdateDBLastChange(conn);
            }
            catch (Exception ex)
            {
                // The error is swallowed, so the caller gets no sign of a failed save, and
                // UpdateDBLastChange was skipped because it comes after the insert.
                MinoDor.AbstractApplication.Log.Error(ex);
            }
        }


        /// <summary>
        /// Reads every album row without its categories or images; LoadDB fills those in
        /// afterwards.
        /// </summary>
        private static List<Album> GetAlbums(SQLiteConnection conn)
        {
            List<Album> albums = new List<Album>();
            using SQLiteCommand command = conn.CreateCommand();
            command.CommandText = "SELECT id,name,isSelected,orderNumber FROM Album";

            using SQLiteDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                Album a = new Album();
                // A row whose id text is not a Guid makes Guid.Parse throw and aborts the whole
                // load.
                a.Id = Guid.Parse(reader.GetString(0));
                // AddUpdateAlbum writes an empty string for a null name, which keeps this column
                // readable with GetString.
                a.Name = reader.GetString(1);
                a.IsSelected = Convert.ToBoolean(reader.GetInt32(2));
                a.orderNumber = reader.GetInt32(3);
                albums.Add(a);
            }

            // Sorting happens in memory. OrderBy is stable, so albums with equal orderNumber keep
            // the reader's row order; for example orders 2, 0, 2 come out as 0 and then the two 2s
            // in read order.
            albums = albums.OrderBy(x => x.orderNumber).ToList();
            return albums;
        }

        /// <summary>
        /// Removes the album, its images, its categories and the category links of the categories
        /// currently in album.Categories. Links of categories that exist only in the database are
        /// not removed. A failed delete is logged and thrown on, without a new last-change stamp.
        /// </summary>
        public static void DeleteAlbum(Album album, SQLiteConnection conn)
        {
            try
            {
                // The four kinds of delete run as separate statements outside a transaction, so a
                // throw after the first leaves the earlier deletes in place before the exception
                // is rethrown.
                SQLiteCommand command = conn.CreateCommand();
                command.CommandText = "DELETE FROM Album WHERE id=@id";
                command.Parameters.AddWithValue("@id", album.Id.ToString());
                command.ExecuteNonQuery();

                SQLiteCommand command2 = conn.CreateCommand();
                command2.CommandText = "DELETE FROM Image WHERE albumID=@albumID";
                command2.Parameters.AddWithValue("@albumID", album.Id.ToString());
                command2.ExecuteNonQuery();
                SQLiteCommand command3 = conn.CreateCommand();
                command3.CommandText = "DELETE FROM Category WHERE albumID=@albumID";
                command3.Parameters.AddWithValue("@albumID", album.Id.ToString());
                command3.ExecuteNonQuery();

                foreach (Model.Category c in album.Categories)
                {
                    SQLiteCommand command4 = conn.CreateCommand();
                    command4.CommandText = "DELETE FROM ImageCategoryAssoc WHERE categoryID=@categoryID";
                    command4.Parameters.AddWithValue("@categoryID", c.Id.ToString());
                    command4.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // The error is written to the console rather than to the application log.
                Console.WriteLine("coud not delete album" + ex.Message);
                throw;
            }
            UpdateDBLastChange(conn);
        }


        // CATEGORY METHODS
        public static void AddUpdateCategory(Model.Category category, Album album, SQLiteConnection conn)
        {
            SQLiteCommand command = conn.CreateCommand();
            // INSERT OR REPLACE deletes a conflicting row and inserts a new one. Because
            // orderNumber is not in the column list, it becomes NULL each time an existing
            // category is saved again.
            command.CommandText = "INSERT OR REPLACE INTO Category(id,albumID,name,color) VALUES(@id,@albumID,@name,@color)";
            command.Parameters.AddWithValue("@id", category.Id.ToString());
            command.Parameters.AddWithValue("@albumID", album.Id.ToString());
            command.Parameters.AddWithValue("@name", category.Name ?? string.Empty);
            // SolidColorBrush.ToString gives the colour as #AARRGGBB, the eight-digit form that
            // ConvertStringToColor parses back together with its alpha.
            command.Parameters.AddWithValue("@color", category.Color.ToString());
            command.ExecuteNonQuery();
            UpdateDBLastChange(conn);
        }

        /// <summary>
        /// Returns the album's categories in the order SQLite returns the rows; there is no ORDER
        /// BY, so orderNumber plays no part here.
        /// </summary>
        public static ObservableCollection<Model.Category> GetCategories(Album album, SQLiteConnection conn)
        {
            ObservableCollection<Model.Category> categories = new ObservableCollection<Model.Category>();
            using SQLiteCommand command = conn.CreateCommand();
            command.CommandText = "SELECT id,name,color FROM Category where albumID=@albumID";
            command.Parameters.AddWithValue("@albumID", album.Id.ToString());

            using SQLiteDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                Model.Category c = new Model.Category
                {
                    Id = Guid.Parse(reader.GetString(0)),
                    Name = reader.GetString(1),
                    Color = (SolidColorBrush)new SolidColorBrush(ConvertStringToColor(reader.GetString(2) )).GetAsFrozen()
                };
                categories.Add(c);
            }
            return categories;
        }

        /// <summary>
        /// Removes the category row and every link to it, then stamps the change. The
        /// hasAssignedCategory value of the affected Image rows is not recalculated here.
        /// </summary>
        public static void DeleteCategory(Model.Category category, SQLiteConnection conn)
        {
            SQLiteCommand command = conn.CreateCommand();
            command.CommandText = "DELETE FROM Category WHERE id=@id";
            command.Parameters.AddWithValue("@id", category.Id.ToString());
            command.ExecuteNonQuery();

            SQLiteCommand command2 = conn.CreateCommand();
            command2.CommandText = "DELETE FROM ImageCategoryAssoc where categoryID=@categoryID";
            command2.Parameters.AddWithValue("@categoryID", category.Id.ToString());
            command2.ExecuteNonQuery();

            UpdateDBLastChange(conn);
        }



        // GeneralInfo Methods
        public static void UpdateDBLastChange(SQLiteConnection conn)
        {
            // Stores local time with its UTC offset, in the same pattern that
            // GetSavedAlbumsGeneralData parses.
            SetGeneralInfo(GENERAL_INFO_LAST_CHANGED_KEY, GetDateTimeISO8601(), conn);
        }

        /// <summary>
        /// Returns an empty string when the key has no row. Because key is the primary key, the
        /// loop sees at most one row. A null key is looked up as the empty string.
        /// </summary>
        public static string GetGeneralInfo(string key, SQLiteConnection conn)
        {
            using SQLiteCommand command = conn.CreateCommand();
            command.CommandText = "SELECT key,value FROM GeneralInfo where key = @key";
            command.Parameters.AddWithValue("@key", key ?? string.Empty);

            using SQLiteDataReader reader = command.ExecuteReader();
            string value = string.Empty;
            while (reader.Read())
            {
                value = reader.GetString(1);
            }
           
            return value;
        }

        /// <summary>
        /// Inserts a new key, or on a key conflict replaces only its value. Blank keys are rejected
        /// before any SQL runs, and a null value is stored as an empty string. Unlike the other
        /// setters, this method does not stamp LastChanged itself.
        /// </summary>
        public static void SetGeneralInfo(string key, string value, SQLiteConnection conn)
        {
            if (String.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentOutOfRangeException("key", @"""key"" may not be empty or null, as it must be unique.");
            }

            SQLiteCommand command = conn.CreateCommand();
            command.CommandText = "INSERT INTO GeneralInfo(key,value) VALUES (@key, @value) ON CONFLICT(key) DO UPDATE SET value=excluded.value";
            command.Parameters.AddWithValue("@key", key);
            command.Parameters.AddWithValue("@value", value ?? string.Empty);
            command.ExecuteNonQuery();
        }

        public static void GetSavedAlbumsGeneralData(ref SavedAlbums savedAlbums, SQLiteConnection conn)
        {
            // For a missing key, GetGeneralInfo returns an empty string, which ParseExact rejects
            // with a FormatException that aborts LoadDB. The current culture is used on both
            // sides, so the ':' time separators written by GetDateTimeISO8601 match the ones
            // expected here.
            savedAlbums.LastChange = DateTime.ParseExact(GetGeneralInfo(GENERAL_INFO_LAST_CHANGED_KEY, conn), "yyyy-MM-ddTHH:mm:ssK", CultureInfo.CurrentCulture);
            // The version is kept as the stored text, without conversion to a number.
            savedAlbums.dbVersion = GetGeneralInfo(GENERAL_INFO_VERSION_KEY, conn);
        }


        // IMAGE METHODS
        public static void UndoRemoveImage(ImageObject image, SQLiteConnection conn)
        {
            SQLiteCommand command = conn.CreateCommand();
            // Only an image with a stored id (anything but -1) is inserted again; an unsaved image
            // is ignored. The insert always creates a new row, so the old id is replaced.
            if (image.Id > -1)
            {
                command.CommandText = "INSERT INTO Image(albumID,filePath,thumbnailPath,hasAssignedCategory,isFavorite) VALUES(@albumID,@filePath,@thumbnailPath,@hasAssignedCategory,@isFavorite)";
                // The album comes from image.AssociatedAlbum here, whereas AddUpdateImage takes it
                // as a parameter.
                command.Parameters.AddWithValue("@albumID", image.AssociatedAlbum.Id.ToString());
                command.Parameters.AddWithValue("@filePath", image.FilePath ?? string.Empty);
                command.Parameters.AddWithValue("@thumbnailPath", image.ThumbnailPath ?? string.Empty);
                command.Parameters.AddWithValue("@hasAssignedCategory", Convert.ToInt32(image.HasAssignedCategory).ToString());
                command.Parameters.AddWithValue("@isFavorite", Convert.ToInt32(image.IsFavorite).ToString());
                command.ExecuteNonQuery();
                // The row is new, so its links are written under the new id.
                command = conn.CreateCommand();
                command.CommandText = "select last_insert_rowid()";
                image.Id = (Int64)command.ExecuteScalar();
                UpdateImageAssociatedCategories(image, conn);
                UpdateDBLastChange(conn);
            }
        }

        public static void AddUpdateImage(ImageObject image, Album album, SQLiteConnection conn)
        {
            SQLiteCommand command = conn.CreateCommand();
            // -1 marks an image that was never stored: it is inserted and receives its
            // autoincrement id. Any other id updates that row, and an id that has no row matches
            // nothing and changes nothing.
            if (image.Id == -1)
            {
                command.CommandText = "INSERT INTO Image(albumID,filePath,thumbnailPath,hasAssignedCategory,isFavorite) VALUES(@albumID,@filePath,@thumbnailPath,@hasAssignedCategory,@isFavorite)";
                command.Parameters.AddWithValue("@albumID", album.Id.ToString());
                command.Parameters.AddWithValue("@filePath", image.FilePath ?? string.Empty);
                command.Parameters.AddWithValue("@thumbnailPath", image.ThumbnailPath ?? string.Empty);
                command.Parameters.AddWithValue("@hasAssignedCategory", Convert.ToInt32(image.HasAssignedCategory).ToString());
                command.Parameters.AddWithValue("@isFavorite", Convert.ToInt32(image.IsFavorite).ToString());
                command.ExecuteNonQuery();
                command = conn.CreateCommand();
                // last_insert_rowid is kept per connection, so it must be read on the same conn
                // right after the insert, before any other insert on that connection.
                command.CommandText = "select last_insert_rowid()";
                image.Id = (Int64)command.ExecuteScalar();
            }
            else
            {
                command.CommandText = "UPDATE Image SET \r\n                    albumID=@albumID,filePath=@filePath,thumbnailPath=@thumbnailPath,hasAssignedCategory=@hasAssignedCategory,isFavorite=@isFavorite where id=@id";
                command.Parameters.AddWithValue("@albumID", album.Id.ToString());
                command.Parameters.AddWithValue("@filePath", image.FilePath ?? string.Empty);
                command.Parameters.AddWithValue("@thumbnailPath", image.ThumbnailPath ?? string.Empty);
                command.Parameters.AddWithValue("@hasAssignedCategory", Convert.ToInt32(image.HasAssignedCategory).ToString());
                command.Parameters.AddWithValue("@isFavorite", Convert.ToInt32(image.IsFavorite).ToString());
                command.Parameters.AddWithValue("@id", image.Id.ToString());
                command.ExecuteNonQuery();
            }
            // Links are rewritten only after the row exists, so they carry the image's real id.
            UpdateImageAssociatedCategories(image, conn);
            UpdateDBLastChange(conn);
        }

        /// <summary>
        /// Builds the ImageObjects of one album without their categories; LoadDB adds those
        /// afterwards.
        /// </summary>
        public static ObservableCollection<ImageObject> GetImages(Album album, SQLiteConnection conn)
        {
            ObservableCollection<ImageObject> images = new ObservableCollection<ImageObject>();
            SQLiteCommand command = conn.CreateCommand();
            command.CommandText = "SELECT id,filePath,thumbnailPath,hasAssignedCategory,isFavorite FROM Image where albumID=@albumID";
            command.Parameters.AddWithValue("@albumID", album.Id.ToString());

            SQLiteDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                ImageObject image = new ImageObject(reader.GetString(1), reader.GetString(2), Convert.ToBoolean(reader.GetInt32(3)), Convert.ToBoolean(reader.GetInt32(4)), album);
                // Setting the id marks the image as stored, for AddUpdateImage and DeleteImage,
                // which treat -1 as unsaved.
                image.Id = reader.GetInt32(0);
                images.Add(image);
            }
            // The reader is not in a using block, so it is closed here before the images are
            // returned.
            reader.Close();
            return images;
        }

        // IMAGE CategoryAssoc METHODS
        public static void DeleteImage(ImageObject image, SQLiteConnection conn)
        {
            // Null and unsaved images are ignored. Only the Image row is removed; its
            // ImageCategoryAssoc rows and the LastChanged stamp stay as they are.
            if (image == null || image.Id == -1)
                return;

            SQLiteCommand command = conn.CreateCommand();
            command.CommandText = "DELETE FROM Image WHERE id=@id";
            command.Parameters.AddWithValue("@id", image.Id.ToString());
            command.ExecuteNonQuery();
        }

        public static void UpdateImageAssociatedCategories(ImageObject image, SQLiteConnection conn)
        {
            SQLiteCommand command = conn.CreateCommand();
            // Replaces the stored links with AssignedCategories: the image's old rows are deleted,
            // then one row is inserted per entry. For example, stored {A, B} with assigned {B}
            // leaves only B. Duplicate entries give duplicate rows, because the table has no key.
            if (image.AssignedCategories.Count > 0)
            {
                command = conn.CreateCommand();
                command.CommandText = "DELETE FROM ImageCategoryAssoc where imageID=@imageID";
                command.Parameters.AddWithValue("@imageID", image.Id);
                command.ExecuteNonQuery();
                for (int i = 0; i < image.AssignedCategories.Count; i++)
                {
                    command = conn.CreateCommand();
                    command.CommandText = "INSERT INTO ImageCategoryAssoc(imageID,categoryID) VALUES(@imageID,@categoryID)";
                    command.Parameters.AddWithValue("@imageID", image.Id.ToString());
                    command.Parameters.AddWithValue("@categoryID", image.AssignedCategories[i].Id.ToString());
                    command.ExecuteNonQuery();
                }
            }
            else if (image.Id > -1)
            {
                // With no categories assigned, only the delete runs, and only for an image that
                // has been stored.
                command = conn.CreateCommand();
                command.CommandText = "DELETE FROM ImageCategoryAssoc where imageID=@imageID";
                command.Parameters.AddWithValue("@imageID", image.Id);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Compares the stored category id text with each given category's Guid.ToString(); the ids
        /// were written with the same call, so equal Guids give equal text. Stored ids that are not
        /// in the list are skipped. The work grows with the number of links times the number of
        /// categories.
        /// </summary>
        public static ObservableCollection<Model.Category> GetAssociatedCategoriesForImage(ImageObject i, ObservableCollection<Model.Category> categories, SQLiteConnection conn)
        {
            ObservableCollection<Model.Category> associatedCategories = new ObservableCollection<Model.Category>();
            using SQLiteCommand command = conn.CreateCommand();
            command.CommandText = "SELECT categoryID FROM ImageCategoryAssoc where imageID=@imageID";
            command.Parameters.AddWithValue("@imageID", i.Id.ToString());

            using SQLiteDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                string categoryID = reader.GetString(0);

                for (int j = 0; j < categories.Count; j++)
                {
                    if (categories[j].Id.ToString().Equals(categoryID))
                    {
                        associatedCategories.Add(categories[j]);
                    }
                }
            }
            return associatedCategories;
        }

        //HELPER
        private static String GetDateTimeISO8601()
        {
            // Local time, with K adding the UTC offset; the ':' in the pattern is the current
            // culture's time separator.
            return DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ssK");
        }

        /// <summary>
        /// Every '#' is removed, not only a leading one.
        /// </summary>
        private static Color ConvertStringToColor(String hex)
        {
            //remove the # at the front
            hex = hex.Replace("#", "");

            // Alpha keeps 255 (opaque) unless an eight-digit string supplies it.
            byte a = 255;
            byte r = 255;
            byte g = 255;
            byte b = 255;

            int start = 0;

            //handle ARGB strings (8 characters long)
            if (hex.Length == 8)
            {
                a = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
                start = 2;
            }

            //convert RGB characters to bytes
            r = byte.Parse(hex.Substring(start, 2), System.Globalization.NumberStyles.HexNumber);
            g = byte.Parse(hex.Substring(start + 2, 2), System.Globalization.NumberStyles.HexNumber);
            b = byte.Parse(hex.Substring(start + 4, 2), System.Globalization.NumberStyles.HexNumber);

            return Color.FromArgb(a, r, g, b);
        }

    }
}
