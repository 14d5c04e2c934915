/*
 * Drives the downloader against a local FileHost that serves a folder holding 300,000 seeded
 * random bytes as ysd.exe. xUnit builds a new class instance for each test, so every test gets its
 * own GUID-named folder and host. Dispose stops the host before deleting the folder, so no file is
 * still held open. NewItem points an item at a path on that host and at the shared target folder.
 * The tests then check a whole batch, a missing source, and resuming a partial file from saved
 * state.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using AbDownloader.Core;
using AbDownloader.Data;
using DownloadHost;
using Xunit;

namespace Tests
{
    public class DownloaderTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "DownloaderTests" + Guid.NewGuid().ToString("N"));
        readonly string _hostDir;
        readonly string _target;
        /// <summary>
        /// 300,000 bytes is large enough for a download to span many reads.
        /// </summary>
        readonly byte[] _content = new byte[300000];
        readonly FileHost _host;

        public DownloaderTests()
        {
            _hostDir = Path.Combine(_dir, "host");
            _target = Path.Combine(_dir, "target");
            Directory.CreateDirectory(_hostDir);
            // Seed 3 fills the buffer with the same bytes on every run, so a mismatch points at
            // the download and not at the data.
            new Random(3).NextBytes(_content);
            File.WriteAllBytes(Path.Combine(_hostDir, "ysd.exe"), _content);
            // The host is asked for port 0, and URLs are built from _host.Port afterwards, so they
            // use the port actually bound.
            _host = new FileHost(_hostDir, 0);
            _host.Start();
        }

        public void Dispose()
        {
            _host.Dispose();
            Directory.Delete(_dir, true);
        }

        DownloadItem NewItem(string source, string fileName) =>
            new DownloadItem(new DownloadItemData(new Uri($"http://127.0.0.1:{_host.Port}/{source}"), _target, fileName, true));

        [Fact]
        public async Task ManagerDownloadsAllItemsAtOnceAndFinishes()
        {
            var manager = new DownloadManager();
            manager.DownloadItems.Add(NewItem("ysd.exe", "Test1.part"));
            manager.DownloadItems.Add(NewItem("ysd.exe", "Test2.part"));
            await manager.DownloadAsync();
            Assert.Equal(DownloadState.Finished, manager.State.State);
            Assert.Equal(_content, File.ReadAllBytes(Path.Combine(_target, "Test1.part")));
            Assert.Equal(_content, File.ReadAllBytes(Path.Combine(_target, "Test2.part")));
        }

        [Fact]
        public async Task MissingFileEndsItemAndBatchInFileNotFound()
        {
            var missing = NewItem("missing.exe", "Test1.part");
            IDownloadItem stoppedSender = null;
            // Records the sender of Stopped, so the test can check that the event names the
            // failing item itself.
            missing.Stopped += (sender, args) => stoppedSender = sender;
            var manager = new DownloadManager();
            manager.DownloadItems.Add(missing);
            manager.DownloadItems.Add(NewItem("ysd.exe", "Test2.part"));
            await manager.DownloadAsync();
            Assert.Same(missing, stoppedSender);
            Assert.Equal(DownloadState.FileNotFound, missing.State.State);
            // One missing file is enough to mark the whole batch FileNotFound, even though the
            // second item exists and downloads.
            Assert.Equal(DownloadState.FileNotFound, manager.State.State);
        }

        [Fact]
        public async Task SerializedItemIsPickedUpAgainAndCompletesThePartialFile()
        {
            var stateFile = Path.Combine(_target, "ysd.exe.xml");
            // Only the state file is written here; the item is never started before it is
            // serialized.
            DownloadStateSerializer.Serialize(NewItem("ysd.exe", "setup.exe"), stateFile);
            // The part already written stays; only the rest is fetched.
            File.WriteAllBytes(Path.Combine(_target, "setup.exe"), new byte[1000]);

            // Deserialize rebuilds the item from the XML alone, with the file name and folder
            // taken from the saved data.
            var item = DownloadStateSerializer.Deserialize(stateFile);
            Assert.Equal("setup.exe", item.DownloadData.FileName);
            Assert.Equal(_target, item.DownloadData.FileDirectory);
            // A deserialized item starts Idle.
            Assert.Equal(DownloadState.Idle, item.State.State);
            await item.DownloadAsync();
            Assert.Equal(DownloadState.Finished, item.State.State);
            var written = File.ReadAllBytes(item.DownloadData.FileDestination);
            // The first 1000 bytes are still the zeros of the prepared partial file. So the resume
            // must start at the existing length, 1000, and append _content[1000..] instead of
            // rewriting the whole file.
            Assert.Equal(new byte[1000], written[..1000]);
            Assert.Equal(_content[1000..], written[1000..]);
        }
    }
}
