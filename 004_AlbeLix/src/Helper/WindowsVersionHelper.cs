using System;

namespace AlbeLix.Helper
{
    public enum WindowsVersion
    {
        Unknown,
        Vista,
        Win7,
        Win8,
        Win81,
        Win10
    }

    public static class WindowsVersionHelper
    {
        public static WindowsVersion Version
        {
            get
            {
                if (!OperatingSystem.IsWindows()) return WindowsVersion.Unknown;
                var version = Environment.OSVersion.Version;
                if (version.Major >= 10) return WindowsVersion.Win10;
                if (version.Major == 6 && version.Minor == 3) return WindowsVersion.Win81;
                if (version.Major == 6 && version.Minor == 2) return WindowsVersion.Win8;
                if (version.Major == 6 && version.Minor == 1) return WindowsVersion.Win7;
                if (version.Major == 6) return WindowsVersion.Vista;
                return WindowsVersion.Unknown;
            }
        }

        public static string VersionString
        {
            get { return Version + " (" + Environment.OSVersion.VersionString + ")"; }
        }

        public static bool is64bit()
        {
            return Environment.Is64BitOperatingSystem;
        }
    }
}
