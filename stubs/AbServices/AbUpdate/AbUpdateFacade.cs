// Stand-in for the maker's update library (AbUpdate), which no registry serves.
using System;
using System.IO;
using AlbeLix.Models;

namespace AbUpdate
{
    /// <summary>
    /// Settings of the update service.
    /// </summary>
    public static class AbUpdateFacade
    {
        /// <summary>
        /// Base URL of the update host (a host on this machine, such as stubs/DownloadHost), from the setting
        /// AB_UPDATE_HOST; null when not set, which turns the update check off.
        /// </summary>
        public static string RemoteUpdateHost => Environment.GetEnvironmentVariable("AB_UPDATE_HOST");

        /// <summary>
        /// Token sent to the update host, from the setting AB_UPDATE_TOKEN; may be null.
        /// </summary>
        public static string UpdateToken => Environment.GetEnvironmentVariable("AB_UPDATE_TOKEN");

        /// <summary>
        /// Directory updates are downloaded to: CommonApplicationData\CompanyName\AppName\Download.
        /// </summary>
        public static string GetDownloadDirectory(AppInformation appInformation)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), appInformation.CompanyName, appInformation.AppName, "Download");
        }
    }
}
