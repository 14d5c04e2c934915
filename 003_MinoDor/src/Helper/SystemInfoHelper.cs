/*
 * Gathers diagnostics into one zip archive: an msinfo32 system report, copies of the application's
 * .log files and any extra files the caller passes. WriteSysInfoToFile runs this work on a
 * separate task. It first writes the report and the log copies into the temp folder, then hands
 * that list to ZipFiles, which adds the files and deletes the temp copies. Around the log copying,
 * the logger is unlocked and locked again. The result is true only when at least one collected
 * file went into an archive that now exists at the target path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using AlbeLix.Helper;
using AlbeLix.Models;

namespace MinoDor.Helper
{
    public class SystemInfoHelper
    {
        /// <summary>
        /// Failures are logged through the optional logger rather than thrown. The Task result
        /// reports whether the archive was written, and a null logger skips both logging and
        /// unlocking.
        /// </summary>
        public static async Task<bool> WriteSysInfoToFile(string path, AppInformation appInfo, CytaLin.Commons.Interfaces.ICytaLin logger, List<string> additionalFiles)
        {
            return await Task.Factory.StartNew(() =>
            {
                try
                {
                    List<string> filesToZip = new List<string>();

                    // System Information
                    try
                    {
                        // A failure of the system report is logged and swallowed here, so the log
                        // files are still collected without it.
                        string sysFile = WriteMsInfo32ToFile();
                        if (File.Exists(sysFile))
                        {
                            filesToZip.Add(sysFile);
                        }
                        else
                        {
                            // Thrown only so that the catch below logs it together with the other
                            // failures of the report.
                            throw new ApplicationException("MsInfo32 file has not been added to system information");
                        }
                    }
                    catch (Exception ex)
                    {
                        logger?.Error(ex);
                    }

                    // Log Dateien
                    string localAppDataPath = ApplicationPathHelper.GetApplicationLocalAppDataPath(appInfo);
                    if (!string.IsNullOrEmpty(localAppDataPath) && Directory.Exists(localAppDataPath))
                    {
                        string[] filePaths;
                        try
                        {
                            // Logs are copied only if the logger reports itself unlocked after
                            // Unlock. With no logger, copying always goes ahead.
                            logger?.Unlock();
                            if (logger == null || logger.IsUnlocked)
                            {
                                // Searches only the top level of the folder for *.log files, not
                                // its subfolders.
                                filePaths = Directory.GetFiles(localAppDataPath, "*.log");
                                if (filePaths.Length > 0)
                                {
                                    foreach (string filePath in filePaths)
                                    {
                                        string fileName = Path.GetFileName(filePath);
                                        if (!string.IsNullOrWhiteSpace(fileName))
                                        {
                                            string destinationPath = Path.Combine(Path.GetTempPath(), fileName);
                                            // A copy left over from an earlier run is removed
                                            // first, because File.Copy without overwrite throws if
                                            // the target exists.
                                            if (File.Exists(destinationPath))
                                            {
                                                File.Delete(destinationPath);
                                            }
                                            File.Copy(filePath, destinationPath);
                                            // These temp copies are deleted again by ZipFiles once
                                            // they are in the archive.
                                            filesToZip.Add(destinationPath);
                                        }
                                    }
                                }
                            }
                        }
                        finally
                        {
                            // The logger is locked again even if copying throws, so it is not left
                            // unlocked.
                            if (logger != null && logger.IsUnlocked)
                            {
                                logger.Lock();
                            }
                        }
                    }

                    // Ergebnisse speichern
                    try
                    {
                        // An empty list means neither the report nor any log was found; no zip is
                        // written then, and the result is false even if an older file sits at path.
                        return ZipFiles(path, filesToZip, additionalFiles);
                    }
                    catch (Exception ex)
                    {
                        logger?.Error(ex);
                        return false;
                    }
                }
                catch (TaskCanceledException)
                {
                    // A cancelled task reports false instead of faulting.
                    return false;
                }
            });
        }

        /// <summary>
        /// Writes the archive only when the list of collected files is not empty. Additional files
        /// are added only in that case, never on their own.
        /// </summary>
        private static bool ZipFiles(string destinationPath, List<string> filesToZip, List<string> additionalFiles)
        {
            if (filesToZip != null && filesToZip.Count > 0)
            {
                if (File.Exists(destinationPath))
                {
                    // ZipFile.Open with Create fails on an existing file, so an older archive is
                    // removed first.
                    File.Delete(destinationPath);
                }

                using (ZipArchive archive = ZipFile.Open(destinationPath, ZipArchiveMode.Create))
                {
                    foreach (string file in filesToZip)
                    {
                        if (File.Exists(file))
                        {
                            // Entries are named by file name alone. The source is deleted after
                            // being added, because every file in this list is a temp copy made
                            // above.
                            archive.CreateEntryFromFile(file, Path.GetFileName(file));
                            File.Delete(file);
                        }
                    }
                    if (additionalFiles != null)
                    {
                        foreach (string additionalFile in additionalFiles)
                        {
                            if (File.Exists(additionalFile))
                            {
                                // Caller-supplied files are archived but left in place, and
                                // missing ones are skipped without notice.
                                archive.CreateEntryFromFile(additionalFile, Path.GetFileName(additionalFile));
                            }
                        }
                    }
                }
            }
            // Success needs both a non-empty input list and an archive file that exists
            // afterwards.
            return filesToZip != null && filesToZip.Count > 0 && File.Exists(destinationPath);
        }

        /// <summary>
        /// Runs msinfo32 to export an .nfo report into the temp folder and returns its path. If the
        /// tool is missing, exits with an error or cannot be started, it throws instead.
        /// </summary>
        private static string WriteMsInfo32ToFile()
        {
            string msInfoPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "msinfo32.exe");
            if (!string.IsNullOrEmpty(msInfoPath) && File.Exists(msInfoPath))
            {
                // Datei schreiben
                string outputPath = Path.Combine(Path.GetTempPath(), "SystemInformation.nfo");
                if (File.Exists(outputPath))
                {
                    // A stale report is removed so an old file cannot pass for the output of this
                    // run.
                    File.Delete(outputPath);
                }
                ProcessStartInfo startInfo = new ProcessStartInfo(msInfoPath, $"/nfo \"{outputPath}\"")
                {
                    WindowStyle = ProcessWindowStyle.Hidden,
                    CreateNoWindow = true,
                    RedirectStandardError = true,
                    UseShellExecute = false
                };
                using (Process process = Process.Start(startInfo))
                {
                    // Stays -1 when Process.Start returns null, which leads to the generic
                    // exit-code exception below.
                    int exitCode = -1;
                    string errorString = null;
                    if (process != null)
                    {
                        // Standard error is read to the end before WaitForExit, so the child
                        // process cannot block on a full redirected pipe while this thread waits.
                        errorString = process.StandardError.ReadToEnd();
                        process.WaitForExit();
                        exitCode = process.ExitCode;
                        process.Close();
                    }
                    if (exitCode == 0)
                    {
                        return outputPath;
                    }
                    else if (!string.IsNullOrWhiteSpace(errorString))
                    {
                        throw new ApplicationException(errorString);
                    }
                    else
                    {
                        throw new ApplicationException("MsInfo32 ExitCode != 0");
                    }
                }
            }
            else
            {
                throw new FileNotFoundException("MSInfo32.exe was not found at " + msInfoPath);
            }
        }
    }
}
