/*
 * Resolves the folders and files the application relies on: its own executable folder, per-company
 * and per-app folders under the user's local application data, and the install folder recorded in
 * the machine's uninstall registry entries. The local data methods create any missing folders as
 * they go, so calling them has side effects on disk. The install lookup searches the 32-bit
 * registry view first and, on 64-bit Windows, the 64-bit view next.
 */
using System;
using System.IO;
using System.Reflection;
using AlbeLix.Models;
using Microsoft.Win32;

namespace AlbeLix.Helper
{
    public static class ApplicationPathHelper
    {
        private const string RegistryEntryUninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";

        public static string GetApplicationPath()
        {
            var appAssembly = Assembly.GetEntryAssembly();
            // GetEntryAssembly returns null when the process was not started from a managed
            // executable, so the AppDomain base directory is used instead.
            if (appAssembly == null)
            {
                return AppDomain.CurrentDomain.BaseDirectory;
            }

            return Path.GetDirectoryName(appAssembly.Location);
        }

        public static string GetApplicationJsonSettingsPath(string companyName, string appName)
        {
            return Path.Combine(GetApplicationLocalAppDataPath(companyName, appName), "Settings.json");
        }

        public static string GetApplicationJsonSettingsPath(AppInformation appInformation)
        {
            // A null appInformation passes null names on, so the string overload throws
            // NullReferenceException rather than ArgumentNullException.
            return GetApplicationJsonSettingsPath(appInformation?.CompanyName, appInformation?.AppName);
        }

        public static string GetApplicationLocalAppDataPath(AppInformation appInformation)
        {
            if (appInformation == null) throw new ArgumentNullException(nameof(appInformation));
            if (string.IsNullOrWhiteSpace(appInformation.CompanyName)) throw new NullReferenceException("CompanyName not set in Appinformation");
            if (string.IsNullOrWhiteSpace(appInformation.AppName)) throw new NullReferenceException("AppName not set in AppInformation");

            // The company folder is created before the app folder, giving e.g. LocalAppData\Co\App
            // for CompanyName "Co" and AppName "App".
            string folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                 appInformation.CompanyName);

            if (!Directory.Exists(folderPath)) Directory.CreateDirectory(folderPath);

            folderPath = Path.Combine(folderPath, appInformation.AppName);

            if (!Directory.Exists(folderPath)) Directory.CreateDirectory(folderPath);

            return folderPath;
        }

        public static string GetCompanyLocalAppDataPath(string companyName)
        {

            if(String.IsNullOrWhiteSpace(companyName)) throw new NullReferenceException("companyName is null or whitespace");

            string folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                 companyName);

            if (!Directory.Exists(folderPath))
                Directory.CreateDirectory(folderPath);

            if (!Directory.Exists(folderPath))
                Directory.CreateDirectory(folderPath);

            return folderPath;
        }

        public static string GetApplicationLocalAppDataPath(string companyName, string appName)
        {
            if (String.IsNullOrWhiteSpace(companyName)) throw new NullReferenceException("companyName is null or whitespace");
            if (String.IsNullOrWhiteSpace(appName)) throw new NullReferenceException("appName is null or whitespace");

            // GetCompanyLocalAppDataPath validates and creates the company folder first, so only
            // the app level may still be missing here.
            var folderPath = Path.Combine(GetCompanyLocalAppDataPath(companyName), appName);

            if (!Directory.Exists(folderPath))
                Directory.CreateDirectory(folderPath);

            return folderPath;
        }

        public static string GetLanguageFolderPath()
        {

            // Neither the Assets nor the Languages folder is checked or created; the path is
            // returned as is.
            string languageFolder = Path.Combine(GetApplicationPath(), "Assets");

            if (!string.IsNullOrEmpty(languageFolder))
                languageFolder = Path.Combine(languageFolder, "Languages");

            return languageFolder;
        }

        public static string GetTranslatorPath()
        {
            return Path.Combine(GetApplicationPath(), "WellaNia.exe");
        }

        public static string GetNordaZaPath(AppInformation appInfo)
        {
            string installFolder = GetInstallFolderPath(appInfo);
            // A missing install folder gives null rather than an exception, but bad AppInformation
            // still throws from GetInstallFolderPath.
            if (string.IsNullOrEmpty(installFolder)) return null;

            return Path.Combine(installFolder, "NordaZa.exe");
        }

        public static string GetInstallFolderPath(AppInformation appInfo)
        {
            if (appInfo == null) throw new ArgumentNullException(nameof(appInfo));
            if (string.IsNullOrEmpty(appInfo.SetupAppId) || appInfo.SetupAppId.Equals("SetupAppIdPlaceholder"))
                throw new ArgumentException("SetupAppIdPlaceholder in AppInformation is not set");

            // Within each view the id with the "_is1" suffix is tried before the bare id; if the
            // first key exists but its folder does not, the bare id is not tried in that view.
            RegistryKey key = GetProgramKey(RegistryView.Registry32, appInfo.SetupAppId + "_is1", false);

            if (key == null) key = GetProgramKey(RegistryView.Registry32, appInfo.SetupAppId, false);

            if (key != null)
            {
                var folder = key.GetValue("InstallLocation", null)?.ToString();
                key.Dispose();
                // Directory.Exists returns false for null, so a missing InstallLocation value
                // falls through to the next search step.
                if (Directory.Exists(folder)) return folder;
            }

            if (WindowsVersionHelper.is64bit())
            {
                key = GetProgramKey(RegistryView.Registry64, appInfo.SetupAppId + "_is1", false);
                if (key == null) key = GetProgramKey(RegistryView.Registry64, appInfo.SetupAppId, false);

                if (key != null)
                {
                    var folder = key.GetValue("InstallLocation", null)?.ToString();
                    key.Dispose();
                    if (Directory.Exists(folder)) return folder;
                }
            }

            return null;
        }

        private static RegistryKey GetProgramKey(RegistryView view, string id, bool write)
        {
            // The base and Uninstall keys are disposed on return; the caller owns the returned
            // subkey and must dispose it, while null means either the Uninstall root or the id key
            // is absent.
            using (RegistryKey rkLocalMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
            using (RegistryKey uninstallRoot = rkLocalMachine.OpenSubKey(RegistryEntryUninstall, write))
            {
                return uninstallRoot?.OpenSubKey(id, write);
            }
        }
    }
}
