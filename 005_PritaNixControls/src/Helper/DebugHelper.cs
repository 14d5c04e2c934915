using System.ComponentModel;
using System.Windows;

namespace AlbeLix.Helper
{
    /// <summary>
    /// AlbeLix holds no DebugHelper; this is the one check of it that the controls call, kept
    /// internal so it never clashes with the library's own types.
    /// </summary>
    internal static class DebugHelper
    {
        /// <summary>
        /// Tells whether the code runs inside a XAML designer rather than a started application.
        /// </summary>
        public static bool IsDesignTime()
        {
            return DesignerProperties.GetIsInDesignMode(new DependencyObject());
        }
    }
}
