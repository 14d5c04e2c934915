// Stand-in for the maker's update library (AbUpdate), which no registry serves.
namespace AbUpdate.Model.Enums
{
    /// <summary>
    /// How an update is installed.
    /// </summary>
    public enum UpdateType
    {
        /// <summary>The user downloads and installs the update.</summary>
        Manual,

        /// <summary>The application downloads the update itself.</summary>
        Automatic
    }
}
