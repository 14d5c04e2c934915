using System;
using System.IO;
using System.Windows;
using AlbeLix.Helper;
using AlbeLix.Interfaces;
using AlbeLix.Models;
using MinoDor;
using PhotoSort.Bootstrap;
using PhotoSort.Helper;
using PhotoSort.Model;
using PhotoSort.View.Windows;
using PhotoSort.ViewModel.ViewModels;

namespace PhotoSort
{
    /// <summary>
    /// Interaction logic for App.xaml: the start sequence of the application base with PhotoSort's
    /// information, settings, saved albums and main window.
    /// </summary>
    public partial class App : AbstractApplication
    {
        /// <summary>
        /// The settings of the application base, as PhotoSort's own settings type.
        /// </summary>
        public new static AppSettings Settings => (AppSettings)AbstractApplication.Settings;

        protected override AppInformation CreateAppInformation()
        {
            return PhotoSortAppInformation.Create();
        }

        /// <summary>
        /// Loads PhotoSort's settings from the settings file of the app; a missing or unreadable
        /// file gives the defaults, written to that file on save.
        /// </summary>
        protected override ISettings InitializeSettings(AppInformation appInformation)
        {
            var settingsFile = ApplicationPathHelper.GetApplicationJsonSettingsPath(appInformation);
            AppSettings settings = null;
            if (File.Exists(settingsFile))
                settings = AppSettings.Load(settingsFile);
            return settings ?? new AppSettings(settingsFile);
        }

        protected override void AppInitialization()
        {
            MainViewModel.Instance.LoadAlbums(new SavedAlbumsHelper().Load());
        }

        protected override Window CreateMainWindow()
        {
            return new MainWindow();
        }

        /// <summary>
        /// After the trial screen of the base the tutorial opens, if the user wants it at start and
        /// the trial has not run out.
        /// </summary>
        protected override void MainWindow_Rendered(object sender, EventArgs e)
        {
            base.MainWindow_Rendered(sender, e);
            if (Settings.ShowHelpAtStart && !Settings.IsExpired)
                MainViewModel.Instance.ShowTutorialCommand.Execute(null);
        }
    }
}
