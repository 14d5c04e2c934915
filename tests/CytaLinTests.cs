/*
 * Exercises the logger: where it puts its file when given app information, the header lines it
 * writes, level filtering, the in-memory buffer, and how it holds or lets go of its file.
 * ReadShared opens the log with FileShare.ReadWrite, so the text can be read while the logger
 * still has the file open for writing. The app-based test deletes its GUID-named company folder in
 * finally. The explicit-target test shuts the logger down before it deletes its temp file.
 */
using System;
using System.IO;
using System.Linq;
using AlbeLix.Models;
using CytaLin;
using CytaLin.Commons.Enumerations;
using Xunit;

namespace Tests
{
    public class CytaLinTests
    {
        static string ReadShared(string path)
        {
            // FileShare.ReadWrite tolerates the logger's open write handle, which a plain read
            // that allows no writers would collide with.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                return new StreamReader(stream).ReadToEnd();
        }

        [Fact]
        public void LogForAppWritesFileUnderLocalDataWithSystemAndAppLines()
        {
            var info = new AppInformation { AppName = "LogApp", CompanyName = "LogCompany" + Guid.NewGuid().ToString("N"), Title = "Log App", Version = 1.5 };
            var companyFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), info.CompanyName);
            var log = new Log(info, "9.9");
            try
            {
                Assert.Equal(Path.Combine(companyFolder, "LogApp", "logfile.log"), log.Target);
                Assert.Equal(CytaLinStatus.Started, log.Status);
                // Shutdown must come before File.ReadAllText, because that read only succeeds once
                // the logger no longer holds the file.
                log.Shutdown();
                Assert.Equal(CytaLinStatus.Shutdown, log.Status);
                var text = File.ReadAllText(log.Target);
                Assert.Contains("OS: ", text);
                Assert.Contains("TorteTro-Version: 9.9", text);
                Assert.Contains("AppInformation.Title: Log App", text);
                Assert.Contains("AppInformation.AppFeatures.Expires: False", text);
            }
            finally
            {
                Directory.Delete(companyFolder, true);
            }
        }

        [Fact]
        public void LogNeedsAppInformationOrTarget()
        {
            // With neither app information nor a target path the logger has nowhere to write, so
            // construction throws.
            Assert.Throws<ArgumentException>(() => new Log(null, null));
        }

        [Fact]
        public void LevelFilterBufferAndLockingWorkOnExplicitTarget()
        {
            var target = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".log");
            // At level WARN the Info line is filtered out, which leaves Warn, Error and Fatal.
            // That makes three buffered lines, oldest first, as the First and Last asserts show.
            var log = new Log(null, null, CytaLinLevel.WARN, target, 3);
            try
            {
                log.Info("info-line");
                log.Warn("warn-line");
                log.Error("error-line");
                log.Fatal("fatal-line", new InvalidOperationException("boom"));
                var buffered = log.FetchBufferedLogItems();
                Assert.Equal(3, buffered.Count);
                Assert.Contains("fatal-line", buffered.Last());
                Assert.Contains("[WARN ]", buffered.First());
                var text = ReadShared(target);
                Assert.DoesNotContain("info-line", text);
                Assert.Contains("boom", text);
                // While the log is locked it keeps the file open, so an exclusive open with
                // FileShare.None throws IOException.
                Assert.Throws<IOException>(() => new FileStream(target, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose());

                log.Unlock();
                Assert.True(log.IsUnlocked);
                log.Error("after-unlock");
                // After Unlock an exclusive open succeeds, and the line logged while unlocked is
                // still in the file.
                new FileStream(target, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
                Assert.Contains("after-unlock", ReadShared(target));

                log.Lock();
                Assert.False(log.IsUnlocked);
                log.Error("after-lock");
                // Lock takes the file back, so the exclusive open fails again.
                Assert.Throws<IOException>(() => new FileStream(target, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose());
            }
            finally
            {
                log.Shutdown();
            }
            // After Shutdown the logger is no longer initialized and drops further lines.
            // File.ReadAllText works here because no handle remains.
            Assert.False(log.IsInitialized);
            log.Error("after-shutdown");
            Assert.DoesNotContain("after-shutdown", File.ReadAllText(target));
            File.Delete(target);
        }
    }
}
