/*
 * Holds application settings built on BaseSettings: global categories, output and cache folders,
 * and whether help shows at start. Load reads a file path through the base class's generic Load.
 */
using AlbeLix.Models;
using MinoDor;
using System.Collections.ObjectModel;
using System.IO;

namespace PhotoSort.Model
{
    public class AppSettings : BaseSettings
    {
        public ObservableCollection<Category> GlobalCategories { get; set; } = new ObservableCollection<Category>();

        /// <summary>
        /// By default, the output folder is a subfolder named after the app inside the user's
        /// Pictures folder. The cache folder uses the same app name under the system temp path.
        /// </summary>
        public string OutputFolder { get; set; } = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures), AbstractApplication.AppInformation.AppName);

        public string CacheFolder { get; set; } = Path.Combine(Path.GetTempPath(), AbstractApplication.AppInformation.AppName);

        public bool ShowHelpAtStart { get; set; } = true;

        public AppSettings(string path) : base(path)
        {
        }

        public AppSettings()
        {

        }

        public static AppSettings Load(string filePath)
        {
            return Load<AppSettings>(filePath);
        }

    }
}
