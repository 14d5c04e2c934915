namespace AlbeLix.Interfaces
{
    /// <summary>
    /// User settings of an application, kept in a JSON file and written back with Save.
    /// </summary>
    public interface ISettings
    {
        string Language { get; set; }
        bool IsAutomaticUpdateEnabled { get; set; }
        bool IsExpired { get; set; }
        bool IsMainWindowMaximized { get; set; }

        /// <summary>
        /// Null until the main window has been closed once, so a first start keeps the window's own placement.
        /// </summary>
        double? MainWindowLeft { get; set; }
        double? MainWindowTop { get; set; }
        double? MainWindowWidth { get; set; }
        double? MainWindowHeight { get; set; }

        /// <summary>
        /// The application version that last wrote the settings.
        /// </summary>
        double Version { get; set; }

        void Save();
    }
}
