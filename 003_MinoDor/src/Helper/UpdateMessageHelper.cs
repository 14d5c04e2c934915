/*
 * Shows localized "update available" message boxes on the GUI thread. Both methods read a title
 * and a text from application resources, put the program name before the title and insert the
 * version into the text when one is given. If either string is missing or blank, they log an error
 * and show nothing. Only the manual variant asks Yes/No and opens the download URL on Yes.
 */
using System.Windows;
using AlbeLix.Helper;
using CytaLin.Commons.Interfaces;

namespace MinoDor.Helper
{
    public class UpdateMessageHelper
    {
        /// <summary>
        /// Returns at once and does nothing if there is no current WPF Application, for example
        /// outside a running app.
        /// </summary>
        public static void ShowManualUpdateAvailable(string programName, string url, string version = null, ICytaLin logger = null)
        {
            ViewHelper.ExecuteOnGuiThread(() =>
            {
                if (Application.Current == null)
                {
                    return;
                }
                
                string title = Application.Current.TryFindResource("MinoDor.DefaultDownloadUpdateManuallyHandler.Title") as string;
                // A missing resource stays null, so the check below catches a missing title or text.
                if (!string.IsNullOrWhiteSpace(title))
                {
                    // Example: "MyApp" and a resource "Update available" give the title "MyApp -
                    // Update available".
                    title = programName + @" - " + title;
                }
                string text;
                if (string.IsNullOrWhiteSpace(version))
                {
                    text = Application.Current.TryFindResource("MinoDor.DefaultDownloadUpdateManuallyHandler.Text") as string;
                }
                else
                {
                    text = Application.Current.TryFindResource("MinoDor.DefaultDownloadUpdateManuallyHandler.TextWithVersion") as string;
                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        // The resource text is used as a format string with the version as
                        // argument {0}.
                        text = string.Format(text, version);
                    }
                }
                if (string.IsNullOrWhiteSpace(title) || string.IsNullOrWhiteSpace(text))
                {
                    logger?.Error("Error showing ManualUpdateAvailable message box. Could not find translations.");
                    return;
                }

                // The box is owned by the main window when there is one. Only a Yes answer opens
                // the URL.
                var result = MessageBox.Show(Application.Current?.MainWindow, text, title, MessageBoxButton.YesNo, MessageBoxImage.Information);
                if (result == MessageBoxResult.Yes)
                {
                    InternetHelper.OpenUrl(url);
                }
            });
        }

        /// <summary>
        /// Same lookup and checks as the manual variant, but under DefaultDownloadUpdateHandler
        /// keys, with an OK-only box and no URL.
        /// </summary>
        public static void ShowUpdateAvailable(string programName, string version = null, ICytaLin logger = null)
        {
            ViewHelper.ExecuteOnGuiThread(() =>
            {
                if (Application.Current == null)
                {
                    return;
                }

                string title = Application.Current.TryFindResource("MinoDor.DefaultDownloadUpdateHandler.Title") as string;
                if (!string.IsNullOrWhiteSpace(title))
                {
                    title = programName + @" - " + title;
                }
                string text;
                if (string.IsNullOrWhiteSpace(version))
                {
                    text = Application.Current.TryFindResource("MinoDor.DefaultDownloadUpdateHandler.Text") as string;
                }
                else
                {
                    text = Application.Current.TryFindResource("MinoDor.DefaultDownloadUpdateHandler.TextWithVersion") as string;
                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        text = string.Format(text, version);
                    }
                }
                if (string.IsNullOrWhiteSpace(title) || string.IsNullOrWhiteSpace(text))
                {
                    logger?.Error("Error showing UpdateAvailable message box. Could not find translations.");
                    return;
                }

                // No owner window is passed here, unlike the manual variant.
                MessageBox.Show(text, title, MessageBoxButton.OK, MessageBoxImage.Information);
            });
        }
    }
}
