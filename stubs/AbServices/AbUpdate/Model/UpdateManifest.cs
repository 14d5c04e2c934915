// Stand-in for the maker's update library (AbUpdate), which no registry serves.
using AbUpdate.Model.Enums;

namespace AbUpdate.Model
{
    /// <summary>
    /// The update manifest of an application as the update host serves it, e.g.
    /// {"version": 1.1, "type": "Automatic", "url": "http://host/PhotoSort/setup.zip"}.
    /// </summary>
    public class UpdateManifest
    {
        /// <summary>Version of the offered update.</summary>
        public double Version { get; set; }

        /// <summary>How the update is installed.</summary>
        public UpdateType Type { get; set; }

        /// <summary>Where the update is downloaded from.</summary>
        public string Url { get; set; }
    }
}
