/*
 * Copies the active album's images into folders under a chosen base folder on a background thread.
 * Favorites go into one subfolder, and each category's images go into a folder named after the
 * category, optionally renamed with zero-padded counters. The constructor binds one of three
 * DoWork handlers: everything, the favorites only, or one category. Each handler polls
 * CancellationPending between files. On cancel it calls DeleteExportedOutput, which relies on
 * albumFolderExisted and on exportedFiles, filled by CopyFile. Progress and completion reach the
 * two public delegates through ProgressChanged and WorkerCompleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using MinoDor;
using PhotoSort.Model;
using PhotoSort.ViewModel.ViewModels;
using PhotoSort.View.Controls;
using Resources = PhotoSort.Resources;
using PritaNix.Controls.Dialogs.AbMessageBox;

namespace PhotoSort.Helper
{
    /// <summary>
    /// The work runs on the inner worker field, not on this instance's own BackgroundWorker base,
    /// so the inherited RunWorkerAsync and CancelAsync would do nothing useful; ExportImages() and
    /// Cancel() drive the inner worker.
    /// </summary>
    public class ExportBackgroundWorker : BackgroundWorker
    {
        public delegate void ExportUpdateProgressEvent(int progress);
        /// <summary>
        /// Receives a rounded percentage between 0 and 100; it must be assigned before the export
        /// starts, because ProgressChanged invokes it without a null check.
        /// </summary>
        public ExportUpdateProgressEvent ExportProgressUpdate;

        public delegate void ExportFinishedEvent(bool canceled);
        /// <summary>
        /// Called with true only when the run stopped on a cancel request, and with false after
        /// success, an early return or an error; it is also invoked without a null check.
        /// </summary>
        public ExportFinishedEvent ExportFinished;

        private readonly string baseFolder;
        private readonly bool doRename;
        private readonly Album album;
        private readonly Category category;
        /// <summary>
        /// Carries the DoWork handler and the progress and completion events; one worker per
        /// instance means one export at a time.
        /// </summary>
        private readonly BackgroundWorker worker;
        /// <summary>
        /// The files this run copied, and whether the album folder was there before it; a cancel
        /// removes only this run's output.
        /// </summary>
        private readonly List<string> exportedFiles = new List<string>();
        /// <summary>
        /// Set by each DoWork handler before it creates the album folder; false makes
        /// DeleteExportedOutput remove the whole folder tree instead of single files.
        /// </summary>
        private bool albumFolderExisted;


        public ExportBackgroundWorker(string baseFolder, bool doRename)
        {
            this.baseFolder = baseFolder;
            this.doRename = doRename;
            // The active album is captured here, so switching albums after construction does not
            // change what this worker exports.
            this.album = MainViewModel.Instance.ActiveAlbum;
            this.worker = new BackgroundWorker();
            // Indicates that the worker will send current progress to our handler
            this.worker.WorkerReportsProgress = true;

            // Used to cancel the process in case it is taking too long, i.e. the client changed its mind
            this.worker.WorkerSupportsCancellation = true;

            // independent progress update
            this.worker.ProgressChanged += ProgressChanged;

            // independent Worker completed
            this.worker.RunWorkerCompleted += this.WorkerCompleted;
            // Without a category, the full export of favorites plus every category of the album
            // runs.
            this.worker.DoWork += this.ExportImages;
        }

        public ExportBackgroundWorker(string baseFolder, bool doRename, Category category)
        {
            this.baseFolder = baseFolder;
            this.doRename = doRename;
            this.album = MainViewModel.Instance.ActiveAlbum;
            this.category = category;
            this.worker = new BackgroundWorker();
            this.worker.WorkerReportsProgress = true;
            this.worker.WorkerSupportsCancellation = true;

            this.worker.ProgressChanged += this.ProgressChanged;
            this.worker.RunWorkerCompleted += this.WorkerCompleted;
            // A category whose Icon matches the favorites filter icon exports the album's
            // favorites instead of the images assigned to that category.
            if (category.Icon is Resources.Images.filter_fav_icon)
                this.worker.DoWork += this.ExportFavorites;
            else
                this.worker.DoWork += this.ExportCategory;
        }

        private void ExportCategory(object sender, DoWorkEventArgs e)
        {
            // check if baseFolder exists
            if (!Directory.Exists(this.baseFolder))
                Directory.CreateDirectory(this.baseFolder);
            // check if album folder exists
            var albumFolder = Path.Combine(this.baseFolder, this.album.Name);
            this.albumFolderExisted = Directory.Exists(albumFolder);
            if (!Directory.Exists(albumFolder))
                Directory.CreateDirectory(albumFolder);


            // The category name is trimmed and stripped of invalid file-name characters before it
            // becomes a folder name, e.g. " Kids:Beach " gives the folder Kids_Beach.
            var categoryFolder = albumFolder + @"\" + EscapeInvalidFolderChars(this.category.Name);
            if (!Directory.Exists(categoryFolder))
                Directory.CreateDirectory(categoryFolder);


            // Only images with at least one category are scanned; the loop below keeps those whose
            // categories include one with this category's Id.
            List<ImageObject> categorizedImages = this.album.Images.Where(image => image.HasAssignedCategory).ToList();
            int categoryFilecounter = 1;
            // Counter width is the digit count of the scanned list, with a minimum of three: 57
            // images give width 3 (Beach001), and 1234 give width 4 (Beach0001).
            int count = categorizedImages.Count.ToString().Length < 4 ? 3 : categorizedImages.Count.ToString().Length;
            for (int i = 0; i < categorizedImages.Count; i++)
            {
                // Cancelling deletes this run's output; earlier exports into the album folder stay.
                if (this.worker.CancellationPending)
                {
                    DeleteExportedOutput(albumFolder);
                    e.Cancel = true;
                    return;
                }
                if (categorizedImages[i].AssignedCategories.Where(x => x.Id == this.category.Id).Count() != 0)
                {
                    var fi = new System.IO.FileInfo(categorizedImages[i].FilePath);

                    if (this.doRename)
                    {
                        // Renamed copies take the escaped category name plus the padded counter
                        // and keep the source extension; the counter advances even if the copy
                        // fails. Unrenamed copies keep the original name and overwrite, so two
                        // sources with the same name leave only the later one.
                        CopyFile(categorizedImages[i], Path.Combine(categoryFolder, EscapeInvalidFolderChars(this.category.Name) + categoryFilecounter.ToString("D" + count.ToString()) + fi.Extension));
                        categoryFilecounter++;
                    }
                    else
                        CopyFile(categorizedImages[i], Path.Combine(categoryFolder, fi.Name));

                    // Progress is measured against all scanned images and is reported only for
                    // matching ones: with 4 scanned images and a match at i = 1, 50 is reported.
                    double current = (100d / categorizedImages.Count) * (i + 1);
                    this.worker.ReportProgress((int)Math.Round(current));
                }
            }
        }

        private void ExportFavorites(object sender, DoWorkEventArgs e)
        {
            // check if baseFolder exists
            if (!Directory.Exists(this.baseFolder))
                Directory.CreateDirectory(this.baseFolder);
            // check if album folder exists
            var albumFolder = Path.Combine(this.baseFolder, this.album.Name);
            this.albumFolderExisted = Directory.Exists(albumFolder);

            if (!Directory.Exists(albumFolder))
            {
                // A failure to create the album folder is logged and shown as an error popup
                // through the Dispatcher, because DoWork runs off the UI thread. The run then ends
                // without a cancel, so ExportFinished receives false.
                try
                {
                    Directory.CreateDirectory(albumFolder);
                }
                catch (Exception exc)
                {
                    AbstractApplication.Log.Error("Could not created albumfolder, possibly win10 folderprotection:", exc);
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        MainViewModel.Instance.PopupVisibility = Visibility.Visible;
                        AbMessageBox
                            .ShowInternalAsync(new MessagePopup() { Title = (string)Application.Current.Resources["PhotoSort.Popup.ExportError.Title"], Message = (string)Application.Current.Resources["PhotoSort.Popup.ExportError.Text"] }
                                , null, MessageBoxButton.OK, null, null, null, null, false, null, false)
                            .ContinueWith((t) =>
                            {
                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    MainViewModel.Instance.PopupVisibility = Visibility.Collapsed;
                                });
                            });
                    });
                    return;
                }
            }

            // The favorites subfolder name comes from the application resources; the folder is
            // created only when the album has a favorite, otherwise the run ends here without
            // copying anything.
            var favoriteFolder = albumFolder + @"\" + (string)Application.Current.Resources["PhotoSort.Popup.Export.Favorites"];
            if (this.album.Images.Any(x => x.IsFavorite))
            {
                if (!Directory.Exists(favoriteFolder))
                    Directory.CreateDirectory(favoriteFolder);
            }
            else
                return;


            List<ImageObject> favorites = new List<ImageObject>();
            foreach (var image in this.album.Images)
            {
                if (image.IsFavorite)
                    favorites.Add(image);
            }
            int favCounter = 1;
            // Same width rule as for categories, based on the number of favorites.
            int count = favorites.Count.ToString().Length < 4 ? 3 : favorites.Count.ToString().Length;
            foreach (var favImage in favorites)
            {
                SaveFavorite(favImage, favoriteFolder, favCounter, count);
                favCounter++;
                // Cancellation is checked after each copy, so the file just copied is among those
                // DeleteExportedOutput removes.
                if (this.worker.CancellationPending)
                {
                    DeleteExportedOutput(albumFolder);
                    e.Cancel = true;
                    return;
                }
                // favCounter has already advanced, so favCounter - 1 is the number handled: 3 of 4
                // favorites reports 75.
                double current = (100d / favorites.Count) * (favCounter - 1);
                this.worker.ReportProgress((int)Math.Round(current));
            }
        }



        /// <summary>
        /// Exports the favorites first and then every category of the album, with one progress
        /// scale over both.
        /// </summary>
        private void ExportImages(object sender, DoWorkEventArgs e)
        {
            // check if baseFolder exists
            if (!Directory.Exists(this.baseFolder))
                Directory.CreateDirectory(this.baseFolder);
            // check if album folder exists
            var albumFolder = Path.Combine(this.baseFolder, this.album.Name);
            this.albumFolderExisted = Directory.Exists(albumFolder);

            if (!Directory.Exists(albumFolder))
            {
                try
                {
                    Directory.CreateDirectory(albumFolder);
                }
                catch (Exception exc)
                {
                    AbstractApplication.Log.Error("Could not created albumfolder, possibly win10 folderprotection:", exc);
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        MainViewModel.Instance.PopupVisibility = Visibility.Visible;
                        AbMessageBox
                            .ShowInternalAsync(new MessagePopup() { Title = (string)Application.Current.Resources["PhotoSort.Popup.ExportError.Title"], Message = (string)Application.Current.Resources["PhotoSort.Popup.ExportError.Text"] }
                                , null, MessageBoxButton.OK, null, null, null, null, false, null, false)
                            .ContinueWith((t) =>
                            {
                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    MainViewModel.Instance.PopupVisibility = Visibility.Collapsed;
                                });
                            });
                    });
                    return;
                }
            }


            var favoriteFolder = albumFolder + @"\" + (string)Application.Current.Resources["PhotoSort.Popup.Export.Favorites"];
            // Unlike ExportFavorites, an album without favorites does not end the run here; the
            // categories are still exported.
            if (this.album.Images.Any(x => x.IsFavorite))
            {
                if (!Directory.Exists(favoriteFolder))
                    Directory.CreateDirectory(favoriteFolder);
            }


            HashSet<ImageObject> favorites = new HashSet<ImageObject>();
            // count sums every category assignment plus one per favorite, e.g. 2 favorites and 3
            // assignments give 5, so each step is worth 20 percent.
            int count = 0;// to caclulate progress
            foreach (var image in this.album.Images)
            {
                count += image.AssignedCategories.Count;
                if (image.IsFavorite)
                {
                    favorites.Add(image);
                    count++;
                }
            }

            int favDigits = favorites.Count.ToString().Length < 4 ? 3 : favorites.Count.ToString().Length;
            // fileCounter starts at 0 and advances only after a successful copy, so renamed
            // favorites are numbered from 000 and a failed copy reuses its number; progress is
            // reported before the increment, giving 0 and then 20 in the example above.
            int fileCounter = 0;
            foreach (var favImage in favorites)
            {
                if (SaveFavorite(favImage, favoriteFolder, fileCounter, favDigits))
                {
                    double current = ((double)100 / count) * fileCounter;
                    this.worker.ReportProgress((int)Math.Round(current));

                    fileCounter++;
                    if (this.worker.CancellationPending)
                    {
                        // Cancel removes only what this run copied, or the album folder it created.
                        DeleteExportedOutput(albumFolder);
                        e.Cancel = true;
                        return;
                    }
                }
            }
            // Category progress continues from the number of favorites copied.
            int progressCounter = fileCounter;

            for (int i = 0; i < this.album.Categories.Count; i++)
            {
                if (this.worker.CancellationPending)
                {
                    DeleteExportedOutput(albumFolder);
                    e.Cancel = true;
                    return;
                }

                

                List<ImageObject> categorizedImages = new List<ImageObject>();
                foreach (var image in this.album.Images)
                {
                    // Membership uses Contains on the category object itself, whereas
                    // ExportCategory compares Ids.
                    if (image.AssignedCategories.Contains(this.album.Categories[i]))
                        categorizedImages.Add(image);
                }

                int pic_count = categorizedImages.Count.ToString().Length < 4 ? 3 : categorizedImages.Count.ToString().Length;
                int categoryFilecounter = 1;
                foreach (var categorizedImage in categorizedImages)
                {
                    // The per-category counter advances only on a successful copy, while progress
                    // advances for every image either way.
                    if (this.SaveCategoryImage(categorizedImage, albumFolder, categoryFilecounter, pic_count, this.album.Categories[i].Name))
                    {
                        categoryFilecounter++;
                    }
                    if (this.worker.CancellationPending)
                    {
                        DeleteExportedOutput(albumFolder);
                        e.Cancel = true;
                        return;
                    }
                    double current = ((double)100 / count) * progressCounter;
                    this.worker.ReportProgress((int)Math.Round(current));
                    progressCounter++;
                }
            }
        }


        /// <summary>
        /// BackgroundWorker raises this on the context that called RunWorkerAsync, normally the UI
        /// thread; each percentage is logged before it is forwarded.
        /// </summary>
        private void ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            AbstractApplication.Log.Debug(e.ProgressPercentage.ToString() + " %");
            this.ExportProgressUpdate(e.ProgressPercentage);
        }

        /// <summary>
        /// e.Error holds an exception thrown out of a DoWork handler; ExportFinished follows in
        /// every case with the flag from e.Cancelled.
        /// </summary>
        private void WorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A failure inside the export work is logged and shown like a failed album folder.
            if (e.Error != null)
            {
                AbstractApplication.Log.Error("Export failed:", e.Error);
                MainViewModel.Instance.PopupVisibility = Visibility.Visible;
                AbMessageBox
                    .ShowInternalAsync(new MessagePopup() { Title = (string)Application.Current.Resources["PhotoSort.Popup.ExportError.Title"], Message = (string)Application.Current.Resources["PhotoSort.Popup.ExportError.Text"] }
                        , null, MessageBoxButton.OK, null, null, null, null, false, null, false)
                    .ContinueWith((t) => Application.Current.Dispatcher.Invoke(() => MainViewModel.Instance.PopupVisibility = Visibility.Collapsed));
            }
            this.ExportFinished(e.Cancelled);
        }

        /// <summary>
        /// Removes the album folder when this run created it, else only the files this run copied.
        /// </summary>
        private void DeleteExportedOutput(string albumFolder)
        {
            if (!this.albumFolderExisted)
            {
                // The recursive delete also removes the category and favorites folders and every
                // file inside them.
                Directory.Delete(albumFolder, true);
                return;
            }
            foreach (var file in this.exportedFiles)
                File.Delete(file);
        }

        /// <summary>
        /// The albumFolder parameter receives the favorites folder from both callers. Non-favorites
        /// return false without copying, and renamed copies use a fixed prefix plus the padded
        /// counter and the source extension.
        /// </summary>
        private bool SaveFavorite(ImageObject image, string albumFolder, int favCounter, int count)
        {
            if (image.IsFavorite && this.doRename)
                return CopyFile(image, albumFolder + @"\Favorit" + favCounter.ToString("D" + count.ToString()) + Path.GetExtension(image.FilePath));
            else
            if (image.IsFavorite && !this.doRename)
            {
                var fi = new System.IO.FileInfo(image.FilePath);
                return CopyFile(image, albumFolder + @"\" + fi.Name);
            }
            return false;
        }

        /// <summary>
        /// Null or whitespace-only names come back unchanged; otherwise leading and trailing spaces
        /// are trimmed and each invalid file-name character becomes an underscore, e.g.
        /// "a&lt;b&gt;c" gives "a_b_c".
        /// </summary>
        private string EscapeInvalidFolderChars(string folderName)
        {
            if (string.IsNullOrWhiteSpace(folderName))
                return folderName;

            folderName = folderName.TrimStart(' ').TrimEnd(' ');
            return string.Join("_", folderName.Split(Path.GetInvalidFileNameChars()));
        }

        /// <summary>
        /// Creates the category folder on first use, then copies the image renamed or under its
        /// original name; returns false when the copy fails.
        /// </summary>
        private bool SaveCategoryImage(ImageObject image, string albumFolder, int categoryFilecounter, int count, string categoryName)
        {
            bool result = true;
            var categoryFolder = Path.Combine(albumFolder, EscapeInvalidFolderChars(categoryName));
            if (!Directory.Exists(categoryFolder))
                Directory.CreateDirectory(categoryFolder);
            if (this.doRename)
            {
                if (!CopyFile(image, Path.Combine(categoryFolder, EscapeInvalidFolderChars(categoryName) + categoryFilecounter.ToString("D" + count.ToString()) + Path.GetExtension(image.FilePath))))
                    result = false;
            }
            else
            {
                var fi = new System.IO.FileInfo(image.FilePath);
                if (!CopyFile(image, Path.Combine(categoryFolder, fi.Name)))
                    result = false;
            }
            return result;
        }

        /// <summary>
        /// Overwrites an existing target and records only successful copies for a cancel; any
        /// exception is logged and becomes false, so one bad file does not stop the export.
        /// </summary>
        private bool CopyFile(ImageObject image, string target)
        {
            try
            {
                File.Copy(image.FilePath, target, true);
                this.exportedFiles.Add(target);
                return true;
            }
            catch (Exception e)
            {
                AbstractApplication.Log.Error(Path.GetFileName(image.FilePath) + " could not be exported.");
                AbstractApplication.Log.Error(e.Message);
                return false;
            }
        }

        #region public
        /// <summary>
        /// A call while the worker is busy is ignored.
        /// </summary>
        internal void ExportImages()
        {
            if (!this.worker.IsBusy)
                this.worker.RunWorkerAsync();
        }

        /// <summary>
        /// CancelAsync only sets CancellationPending; the running handler stops at its next check
        /// and deletes its output.
        /// </summary>
        public void Cancel()
        {
            if (this.worker.IsBusy)
                this.worker.CancelAsync();
            else
                AbstractApplication.Log.Warn("Cannot Cancel Export");
        }
        #endregion
    }
}
