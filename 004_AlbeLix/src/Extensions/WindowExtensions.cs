using System.Windows;

namespace AlbeLix.Extensions
{
    public static class WindowExtensions
    {
        /// <summary>
        /// Shows a hidden window, restores a minimized one and activates it above all other windows.
        /// </summary>
        public static void BringToFront(this Window window)
        {
            if (!window.IsVisible)
            {
                window.Show();
            }

            if (window.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }

            window.Activate();
            // Topmost on and off lifts the window even when Windows refuses to activate it.
            window.Topmost = true;
            window.Topmost = false;
            window.Focus();
        }
    }
}
