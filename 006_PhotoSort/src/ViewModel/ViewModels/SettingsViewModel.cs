using System.Windows.Input;
using AlbeLix.Commands;
using AlbeLix.ViewModels;
using Ookii.Dialogs.Wpf;

namespace PhotoSort.ViewModel.ViewModels
{
    /// <summary>
    /// Settings view: export and cache folders and whether the tutorial opens at start. The values
    /// are edited here and written to the app settings only on save.
    /// </summary>
    public class SettingsViewModel : BaseViewModel
    {
        private string _outputFolder = App.Settings.OutputFolder;
        private string _cacheFolder = App.Settings.CacheFolder;
        private bool _showHelpAtStart = App.Settings.ShowHelpAtStart;

        public delegate void CloseSettingsEvent();

        /// <summary>
        /// Raised after save or cancel; the view closes its window.
        /// </summary>
        public event CloseSettingsEvent CloseSettings;

        public string OutputFolder
        {
            get => _outputFolder;
            set => SetProperty(ref _outputFolder, value);
        }

        public string CacheFolder
        {
            get => _cacheFolder;
            set => SetProperty(ref _cacheFolder, value);
        }

        public bool ShowHelpAtStart
        {
            get => _showHelpAtStart;
            set => SetProperty(ref _showHelpAtStart, value);
        }

        public ICommand BrowseOutputFolderCommand { get; }
        public ICommand BrowseCacheFolderCommand { get; }
        public ICommand SaveCommand { get; }
        public ICommand CancelCommand { get; }

        public SettingsViewModel()
        {
            BrowseOutputFolderCommand = new RelayCommand(parameter => OutputFolder = BrowseFolder(OutputFolder));
            BrowseCacheFolderCommand = new RelayCommand(parameter => CacheFolder = BrowseFolder(CacheFolder));
            SaveCommand = new RelayCommand(parameter => Save());
            CancelCommand = new RelayCommand(parameter => CloseSettings?.Invoke());
        }

        /// <summary>
        /// Returns the picked folder, or the current one when the dialog is cancelled.
        /// </summary>
        private static string BrowseFolder(string folder)
        {
            var dialog = new VistaFolderBrowserDialog { SelectedPath = folder, ShowNewFolderButton = true };
            dialog.ShowDialog();
            return dialog.SelectedPath;
        }

        private void Save()
        {
            App.Settings.OutputFolder = OutputFolder;
            App.Settings.CacheFolder = CacheFolder;
            App.Settings.ShowHelpAtStart = ShowHelpAtStart;
            App.Settings.Save();
            CloseSettings?.Invoke();
        }
    }
}
