// Stand-in for the maker's update library (AbUpdate), which no registry serves.
using System;
using AbUpdate.Model.Enums;

namespace AbUpdate.Model.Models
{
    /// <summary>
    /// Result of an update check.
    /// </summary>
    public class UpdateCheckResult
    {
        /// <summary>Whether the offered version is newer than the running one.</summary>
        public bool IsUpdateAvailable { get; set; }

        /// <summary>How the offered update is installed.</summary>
        public UpdateType UpdateType { get; set; }

        /// <summary>The offered version.</summary>
        public double UpdateVersion { get; set; }

        /// <summary>Where the offered update is downloaded from.</summary>
        public Uri UpdateUri { get; set; }
    }
}
