// Stand-in for AbCoreInfo of the maker's core framework, which no registry serves: tells the version of the
// core libraries, which 003 writes into the log header.

namespace AlbeLix
{
    /// <summary>
    /// Information about the core libraries.
    /// </summary>
    public static class AbCoreInfo
    {
        /// <summary>
        /// Version of the core libraries as major.minor.build, e.g. "1.0.0".
        /// </summary>
        public static string VersionFormatted
        {
            get { return typeof(AbCoreInfo).Assembly.GetName().Version?.ToString(3); }
        }
    }
}
