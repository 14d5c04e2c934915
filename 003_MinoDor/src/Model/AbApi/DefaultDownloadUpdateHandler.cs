/*
 * Downloads an update package named by an API event, resumes an interrupted download from a saved
 * state file, and unpacks zip packages once the download finishes. Prepare reads the URL, version
 * and app name and works out the download folder, and Validate checks what Prepare set.
 * ExecuteInternal loads or creates the download item, saves its state and starts it
 * asynchronously. The Stopped callback logs each outcome, and on success it deletes the state
 * file, calls UnzipFile and shows an update notice. UnzipFile, ValidateUnpackedZip and
 * CleanDownloadDirectory all work in the same download folder, and a cleanup keeps only the zip
 * itself.
 */
using AbApi.Models;
using MinoDor.Helper;
using AbDownloader.Core;
using AbDownloader.Data;
using CytaLin.Commons.Interfaces;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.IO.Compression;
using System.Windows;

namespace MinoDor.Model.AbApi
{
    /// <summary>
    /// Handler for update downloads.
    /// </summary>
    public class DefaultDownloadUpdateHandler : AbApiEventHandler
    {
        /// <summary>
        /// Created or restored in ExecuteInternal; its Stopped event drives everything that happens
        /// after the download.
        /// </summary>
        IDownloadItem _downloadItem;

        private Uri _uri;
        /// <summary>
        /// Last segment of the URL path, so a path /files/app-2.1.zip gives app-2.1.zip. It names
        /// both the leftover file removed in Prepare and the "&lt;name&gt;.xml" state file.
        /// </summary>
        private string _stateFileName;

        private string _appName;
        private string _downloadDirectory;
        private string _version;

        /// <inheritdoc />
        public override void Prepare()
        {
            var jObject = Data.Data;
            var url = (string)jObject["url"];
            _version = (string)jObject["version"];
            _appName = Data.AppName;
            // The folder is the machine-wide application data folder, then a fixed subfolder, the
            // app name and "Download", so it is not per user.
            _downloadDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Obrotia", _appName, "Download");
            // Only absolute http or https URLs set _uri. Anything else, including a null or
            // relative URL, leaves _uri null, so Validate fails.
            if (Uri.TryCreate(url, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                try
                {
                    this._uri = uri;
                    this._stateFileName = Path.GetFileName(uri.LocalPath);

                    Logger?.Info("Preparing update. Version: " + _version + ", Filename: " + _stateFileName);
                    
                    // A URL path that ends in a slash gives an empty name, and then nothing is
                    // deleted.
                    if (!string.IsNullOrWhiteSpace(_stateFileName))
                    {
                        var destination = Path.Combine(this._downloadDirectory, _stateFileName);
                        if (File.Exists(destination))
                        {
                            Logger?.Info("To be downloaded file \"" + _stateFileName + "\" already exists. Deleting file now");
                            File.Delete(destination);
                        }
                    }
                }
                catch (ArgumentException ae)
                {
                    this._uri = null;
                    this._stateFileName = null;
                    Logger?.Error("Error while preparing download for automatic update.", ae);
                }
                // Returns here whether or not preparation succeeded; the line below runs only for
                // a rejected URL.
                return;
            }
            this._uri = null;
        }

        /// <inheritdoc />
        public override bool Validate()
        {
            // These three values feed the path building in ExecuteInternal; _version is used only
            // for logging and may be null.
            return _uri != null && !string.IsNullOrWhiteSpace(_appName) && !string.IsNullOrWhiteSpace(_downloadDirectory);
        }

        /// <inheritdoc />
        public override void ExecuteInternal()
        {
            // The state file sits next to the download as "<URL file name>.xml", for example
            // app-2.1.zip.xml.
            var downloadStateFile = Path.Combine(_downloadDirectory, _stateFileName + ".xml");
            // An existing state file means an earlier download of this URL did not reach Finished,
            // so that download is resumed from the stored state. Otherwise a new item saves into
            // the download folder as "setup" plus the URL's extension, for example setup.zip.
            _downloadItem = (File.Exists(downloadStateFile)) ?
                DownloadStateSerializer.Deserialize(downloadStateFile) :
                new DownloadItem(
                    new DownloadItemData(
                        _uri, 
                        this._downloadDirectory,
                        $"setup{Path.GetExtension(_uri.LocalPath)}",
                        true
                    )
                );
            // The state is written before the download starts, so a restart before completion
            // finds it and resumes.
            DownloadStateSerializer.Serialize(_downloadItem,
                Path.Combine(downloadStateFile));

            // Runs when the download stops for any reason; the lambda captures downloadStateFile
            // so it can delete that file on success.
            _downloadItem.Stopped += (sender, args) =>
            {
                switch (sender.State.State)
                {
                    case DownloadState.UnknownError:
                        Logger?.Error($"Error while downloading an update. File: {sender.DownloadData?.FileName}");
                        break;
                    case DownloadState.FileNotFound:
                        Logger?.Error($"Could not find the update to be downloaded. File: {sender.DownloadData?.FileName}");
                        break;
                    case DownloadState.Stopped:
                        Logger?.Info($"Update download has been stopped. File: {sender.DownloadData?.FileName}");
                        break;
                    // Only a finished download removes its state file. Every other outcome keeps
                    // it, so the next update event resumes the same item.
                    case DownloadState.Finished:
                        File.Delete(downloadStateFile);
                        UnzipFile(sender.DownloadData);
                        //Just show the toast.
                        UpdateMessageHelper.ShowUpdateAvailable(this._appName,null,this.Logger);
                        Logger?.Info($"Successfully downloaded file for {_appName} {_version}. File: {sender.DownloadData?.FileName}");
                        break;
                    case DownloadState.UrlNotReachable:
                        Logger?.Error($"Download URL is not reachable. File: {sender.DownloadData?.FileName}");
                        break;
                    case DownloadState.ChecksumError:
                        Logger?.Error($"Checksum of downloaded file is not correct. File: {sender.DownloadData?.FileName}");
                        break;
                    default:
                        // Any state not listed above throws from inside the event callback.
                        throw new ArgumentOutOfRangeException();
                }
            };
            _downloadItem.DownloadAsync();
        }

        /// <summary>
        /// unzip file
        /// </summary>
        private void UnzipFile(DownloadItemData itemData)
        {
            // Non-zip downloads such as setup.exe are left as they are. The check is
            // case-sensitive, so a name ending in .ZIP is skipped too.
            if (!itemData.FileName.EndsWith(".zip"))
            {
                return;
            }

            // Earlier extracted content is cleared first because ExtractToFile without an
            // overwrite flag throws when the target file already exists.
            CleanDownloadDirectory(itemData);

            var unzipSuccess = true;
            try
            {
                // ZipFile.Open throws InvalidDataException for a file that is not a valid archive.
                // That exception is caught at the bottom and only logged, and the zip stays in
                // place.
                using (ZipArchive zip = ZipFile.Open(itemData.FileDestination, ZipArchiveMode.Read, null))
                {
                    try
                    {
                        foreach (ZipArchiveEntry entry in zip.Entries)
                        {
                            var fullName = entry.FullName;
                            //Handle empty directory case
                            if (fullName.EndsWith("/"))
                            {
                                // Entries ending in "/" are directory entries, so the slash is
                                // trimmed before the path is resolved.
                                fullName = fullName.Substring(0, fullName.Length - 1);
                                Directory.CreateDirectory(GetEntryPath(itemData.FileDirectory, fullName));
                            }
                            else
                            {
                                // GetEntryPath throws IOException for an entry that resolves
                                // outside the folder, which ends the loop through the handler
                                // below.
                                entry.ExtractToFile(GetEntryPath(itemData.FileDirectory, fullName));
                            }
                        }
                    }
                    catch (IOException ioe)
                    {
                        this.Logger?.Error("Error while extracting update file. Message: " + ioe.Message);
                        unzipSuccess = false;
                    }
                }

                // Validation runs even after a failed extraction. A missing file or directory
                // makes it clear the folder again, keeping only the zip.
                if (!ValidateUnpackedZip(itemData))
                {
                    this.Logger?.Error("Invalid extraction of download: " + itemData.FileName);
                    CleanDownloadDirectory(itemData);
                }

                // The zip is deleted only when extraction threw nothing; after a failure it stays
                // in the folder.
                if (unzipSuccess)
                {
                    File.Delete(itemData.FileDestination);
                }
            }
            catch (InvalidDataException ide)
            {
                if (this.Logger != null)
                {
                    this.Logger.Error("Could not unzip " + itemData.FileDestination);
                    this.Logger.Error(ide);
                }
            }
        }

        /// <summary>
        /// Reopens the archive and returns false as soon as one entry has no matching file or
        /// directory on disk. An IOException while checking also gives false.
        /// </summary>
        private bool ValidateUnpackedZip(DownloadItemData itemData)
        {
            bool valid = true;
            using (ZipArchive zip = ZipFile.Open(itemData.FileDestination, ZipArchiveMode.Read, null))
                try
                {
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        var fullName = entry.FullName;
                        if (fullName.EndsWith("/"))
                        {
                            fullName = fullName.Substring(0, fullName.Length - 1);
                            if (!Directory.Exists(GetEntryPath(itemData.FileDirectory, fullName)))
                            {
                                valid = false;
                                break;
                            }
                        }
                        else if (!File.Exists(GetEntryPath(itemData.FileDirectory, fullName)))
                        {
                            valid = false;
                            break;
                        }
                    }
                }
                catch (IOException ioe)
                {
                    this.Logger?.Error("Error while validating unzipped download. Message: " + ioe.Message);
                    valid = false;
                }

            return valid;
        }

        /// <summary>
        /// Resolves the target path of a zip entry and makes sure it lies within the given directory.
        /// </summary>
        private static string GetEntryPath(string baseDirectory, string entryName)
        {
            var basePath = Path.GetFullPath(baseDirectory);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }

            var fullPath = Path.GetFullPath(Path.Combine(basePath, entryName));
            // GetFullPath collapses ".." segments, so an entry such as "../x.dll" ends up outside
            // basePath, fails this prefix test and throws. The trailing separator added above
            // stops a sibling folder such as "Download2" from matching "Download".
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException("Zip entry lies outside of the target directory: " + entryName);
            }

            return fullPath;
        }

        /// <summary>
        /// Deletes all files in the download directory except the .zip file.
        /// </summary>
        private static void CleanDownloadDirectory(DownloadItemData itemData)
        {
            // Returns quietly for null data, a blank folder path or a folder that does not exist.
            if (string.IsNullOrWhiteSpace(itemData?.FileDirectory) || !Directory.Exists(itemData.FileDirectory))
            {
                return;
            }

            DirectoryInfo di = new DirectoryInfo(itemData.FileDirectory);

            foreach (var fi in di.GetFiles())
            {
                // The comparison with FileDestination is exact and case-sensitive, so only that
                // one file is kept.
                if (!fi.FullName.Equals(itemData.FileDestination))
                {
                    fi.Delete();
                }
            }

            // Subfolders are removed recursively together with all their contents.
            foreach (DirectoryInfo dir in di.GetDirectories())
            {
                dir.Delete(true);
            }
        }
    }
}
