using System.IO;
using AlbeLix.Interfaces;
using Newtonsoft.Json;

namespace AlbeLix.Models
{
    /// <summary>
    /// Settings stored as JSON in the file they were created for or loaded from; applications derive
    /// from it to add their own values.
    /// </summary>
    public class BaseSettings : ISettings
    {
        private string _filePath;

        public BaseSettings()
        {
        }

        public BaseSettings(string filePath)
        {
            _filePath = filePath;
        }

        public string Language { get; set; }

        public bool IsAutomaticUpdateEnabled { get; set; } = true;

        public bool IsExpired { get; set; }

        public bool IsMainWindowMaximized { get; set; }

        public double? MainWindowLeft { get; set; }

        public double? MainWindowTop { get; set; }

        public double? MainWindowWidth { get; set; }

        public double? MainWindowHeight { get; set; }

        public double Version { get; set; }

        public static BaseSettings Load(string filePath)
        {
            return Load<BaseSettings>(filePath);
        }

        /// <summary>
        /// Reads the settings of type T from filePath, which later Save calls write to; null when the
        /// file holds no settings or no valid JSON.
        /// </summary>
        public static T Load<T>(string filePath) where T : BaseSettings
        {
            T settings;
            try
            {
                settings = JsonConvert.DeserializeObject<T>(File.ReadAllText(filePath));
            }
            catch (JsonException)
            {
                return null;
            }

            if (settings != null)
            {
                settings._filePath = filePath;
            }

            return settings;
        }

        /// <summary>
        /// Writes all public values of the actual settings type, derived ones included.
        /// </summary>
        public void Save()
        {
            File.WriteAllText(_filePath, JsonConvert.SerializeObject(this, Formatting.Indented));
        }
    }
}
