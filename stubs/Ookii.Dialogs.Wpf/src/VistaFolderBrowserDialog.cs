// Stand-in for Ookii.Dialogs.Wpf (VistaFolderBrowserDialog), which no registry serves; it hands on to the framework's own folder dialog.
using Microsoft.Win32;

namespace Ookii.Dialogs.Wpf
{
    /// <summary>
    /// Lets the user pick a folder; the chosen folder is read from SelectedPath.
    /// </summary>
    public class VistaFolderBrowserDialog
    {
        /// <summary>
        /// The framework's folder dialog always offers a new-folder button, so this is kept only
        /// for callers that set it.
        /// </summary>
        public bool ShowNewFolderButton { get; set; }

        /// <summary>
        /// The folder shown first, and after ShowDialog the folder the user picked. A cancelled
        /// dialog leaves it unchanged.
        /// </summary>
        public string SelectedPath { get; set; }

        public bool? ShowDialog()
        {
            var dialog = new OpenFolderDialog();
            if (!string.IsNullOrEmpty(SelectedPath))
            {
                dialog.InitialDirectory = SelectedPath;
            }
            var result = dialog.ShowDialog();
            if (result == true)
            {
                SelectedPath = dialog.FolderName;
            }
            return result;
        }
    }
}
