// Stand-in for the maker's downloader library (AbDownloader.Data, also used as DraneRia.Data), which no registry serves.
using System;
using System.IO;

namespace AbDownloader.Data
{
    /// <summary>
    /// What to download and where to put it.
    /// </summary>
    public class DownloadItemData
    {
        /// <summary>
        /// Creates the data of a download.
        /// </summary>
        /// <param name="source">URL of the file.</param>
        /// <param name="fileDirectory">Folder the file is written to.</param>
        /// <param name="fileName">Name of the written file.</param>
        /// <param name="resume">Continue a partly written file instead of starting again.</param>
        public DownloadItemData(Uri source, string fileDirectory, string fileName, bool resume)
        {
            Source = source;
            FileDirectory = fileDirectory;
            FileName = fileName;
            Resume = resume;
        }

        /// <summary>URL of the file.</summary>
        public Uri Source { get; }

        /// <summary>Folder the file is written to.</summary>
        public string FileDirectory { get; }

        /// <summary>Name of the written file.</summary>
        public string FileName { get; }

        /// <summary>Continue a partly written file instead of starting again.</summary>
        public bool Resume { get; }

        /// <summary>Full path of the written file.</summary>
        public string FileDestination => Path.Combine(FileDirectory, FileName);
    }
}
