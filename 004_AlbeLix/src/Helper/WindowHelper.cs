using System;
using System.Windows;

namespace AlbeLix.Helper
{
    public static class WindowHelper
    {
        /// <summary>
        /// Sizes the window to what its content needs, at most the work area. Called once the window is
        /// loaded at its largest size: the difference to the content's size is the window frame. Unless
        /// keepPosition is set, the window is centred again on its owner (for CenterOwner) or on the work
        /// area, as its startup placement was made for the large size.
        /// </summary>
        public static void ResizeToContent(Window window, FrameworkElement content, bool keepPosition)
        {
            if (window == null || content == null)
            {
                return;
            }

            var workArea = SystemParameters.WorkArea;
            var frameWidth = Math.Max(0, window.ActualWidth - content.ActualWidth - content.Margin.Left - content.Margin.Right);
            var frameHeight = Math.Max(0, window.ActualHeight - content.ActualHeight - content.Margin.Top - content.Margin.Bottom);

            content.Measure(new Size(Math.Max(0, workArea.Width - frameWidth), Math.Max(0, workArea.Height - frameHeight)));

            window.Width = Math.Min(workArea.Width, content.DesiredSize.Width + frameWidth);
            window.Height = Math.Min(workArea.Height, content.DesiredSize.Height + frameHeight);

            if (keepPosition)
            {
                return;
            }

            var owner = window.Owner;
            if (window.WindowStartupLocation == WindowStartupLocation.CenterOwner && owner != null && owner.WindowState == WindowState.Normal)
            {
                window.Left = owner.Left + (owner.ActualWidth - window.Width) / 2;
                window.Top = owner.Top + (owner.ActualHeight - window.Height) / 2;
            }
            else
            {
                window.Left = workArea.Left + (workArea.Width - window.Width) / 2;
                window.Top = workArea.Top + (workArea.Height - window.Height) / 2;
            }
        }
    }
}
