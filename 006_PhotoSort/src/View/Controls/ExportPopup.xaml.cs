/*
 * Shows export options as popup content: the user picks an output folder, starting from the saved
 * output folder setting, and a rename flag. The Export and Cancel buttons both report through
 * ButtonClicked, as an OK or a Cancel result, which is how the hosting message box learns the
 * outcome. The chosen values stay in OutputPath and DoRename.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using MinoDor;
using PritaNix.Controls.Dialogs.AbMessageBox.Interfaces;
using AbLanguage;
using PhotoSort.ViewModel.ViewModels;
using Ookii.Dialogs.Wpf;

namespace PhotoSort.View.Controls
{

    public partial class ExportPopup : UserControl, IAbMessageBoxResultCommand, INotifyPropertyChanged
    {
        //#############
        //# Interface #
        //#############
        #region Interface

        public event ButtonClicked ButtonClicked;
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        //##############
        //# Properties #
        //##############

        #region Properties
        public string OutputPath { get; set; }

        /// <summary>
        /// Defaults to true, so renaming stays on unless the user turns it off.
        /// </summary>
        public bool DoRename { get; set; } = true;
        #endregion

        //###############
        //# Constructor #
        //###############
        #region Constructor
        public ExportPopup()
        {
            // Set before InitializeComponent, so the value is already there when the XAML part is
            // built; the auto-property itself raises no change notification.
            OutputPath = App.Settings.OutputFolder;
            InitializeComponent();
        }
        #endregion

        //###################
        //# Public Methods #
        //###################
        #region Public methods
        public void InvokePropertyChanged(string propertyName)
        {
            // The event is raised with a null sender; within this control, BrowseClick is the
            // caller.
            PropertyChanged?.Invoke(null, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        //#####################
        //# Private Functions #
        //#####################
        #region Private Functions
        private void ExportClick(object sender, RoutedEventArgs e)
        {
            ButtonClicked?.Invoke(this, new MessageBoxResultArgs(MessageBoxResult.OK));
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            ButtonClicked?.Invoke(this, new MessageBoxResultArgs(MessageBoxResult.Cancel));
        }

        private void BrowseClick(object sender, RoutedEventArgs e)
        {
            var folder = BrowseFolder();
            // The new path is stored and announced, and the Output box is also written directly,
            // so the box shows the path whether or not it is bound.
            OutputPath = folder;
            InvokePropertyChanged(nameof(OutputPath));
            Output.Text = folder;
        }

        private string BrowseFolder()
        {
            // ShowNewFolderButton lets the user create the target folder from inside the dialog.
            VistaFolderBrowserDialog dialog = new VistaFolderBrowserDialog
            {
                ShowNewFolderButton = true
            };
            // A cancelled dialog keeps the current output folder.
            return dialog.ShowDialog() == true ? dialog.SelectedPath : OutputPath;
        }
        #endregion


    }
}
