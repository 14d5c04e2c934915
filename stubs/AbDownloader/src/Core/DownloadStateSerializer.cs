// Stand-in for the maker's downloader library (AbDownloader.Core, also used as DraneRia.Core), which no registry serves.
using System;
using System.IO;
using System.Xml.Linq;
using AbDownloader.Data;

namespace AbDownloader.Core
{
    /// <summary>
    /// Writes a download item to an XML file and reads it back, so an interrupted download can be picked up again.
    /// </summary>
    public static class DownloadStateSerializer
    {
        /// <summary>
        /// Writes the item's data and state to the given file.
        /// </summary>
        public static void Serialize(IDownloadItem item, string path)
        {
            var data = item.DownloadData;
            var document = new XDocument(
                new XElement("DownloadItem",
                    new XElement("Source", data.Source.AbsoluteUri),
                    new XElement("FileDirectory", data.FileDirectory),
                    new XElement("FileName", data.FileName),
                    new XElement("Resume", data.Resume),
                    new XElement("State", item.State.State)));
            var directory = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(directory);
            document.Save(path);
        }

        /// <summary>
        /// Reads an item written by <see cref="Serialize"/>.
        /// </summary>
        public static IDownloadItem Deserialize(string path)
        {
            var root = XDocument.Load(path).Root;
            var data = new DownloadItemData(
                new Uri((string)root.Element("Source")),
                (string)root.Element("FileDirectory"),
                (string)root.Element("FileName"),
                (bool)root.Element("Resume"));
            var item = new DownloadItem(data);
            item.State.State = Enum.Parse<DownloadState>((string)root.Element("State"));
            return item;
        }
    }
}
