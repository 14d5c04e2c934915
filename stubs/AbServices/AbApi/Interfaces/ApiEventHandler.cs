// Stand-in for the maker's API event library (AbApi.Interfaces), which no registry serves.
namespace AbApi.Interfaces
{
    /// <summary>
    /// The types of API events; an application keys its handlers by them.
    /// </summary>
    public enum ApiEventHandler
    {
        /// <summary>Any event of a type not listed here.</summary>
        Unknown,

        /// <summary>A message to show: data "title" and "message".</summary>
        TextMessage,

        /// <summary>Debug information to print: data of string values.</summary>
        DebugInfo,

        /// <summary>An update to download and unpack: data "url" and "version".</summary>
        DownloadUpdate,

        /// <summary>An update for the user to download: data "url" and "version".</summary>
        DownloadUpdateManually
    }
}
