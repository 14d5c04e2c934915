using System.Diagnostics;

namespace AlbeLix.Helper
{
    public static class InternetHelper
    {
        /// <summary>
        /// Opens the URL in the user's default browser.
        /// </summary>
        public static void OpenUrl(string url)
        {
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }
    }
}
