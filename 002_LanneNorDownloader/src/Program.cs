using System;
using AbDownloader.Core;
using AbDownloader.Data;

namespace LanneNor.Downloader
{
    class Program
    {
        static void Main(string[] args)
        {
            var data2 = new DownloadItemData(new Uri("http://www.vendor.example/ysd.exe"),

                "c:\\temp2\\",
                "Test2.part", true);
            var item2 = new DownloadItem(data2);


            // Same source and folder as the first item; only the file name differs, so the two
            // downloads do not write the same file.
            var data = new DownloadItemData(new Uri("http://www.vendor.example/ysd.exe"),

                                    "c:\\temp2\\",
                                    "Test1.part", true);

            var item = new DownloadItem(data);
            var downloadManager = new DownloadManager();
            downloadManager.DownloadItems.Add(item);
            downloadManager.DownloadItems.Add(item2);
            downloadManager.DownloadAsync();        
            // Polls the batch state once per second; the loop ends only on Finished, UnknownError or
            // FileNotFound, so any other state keeps it waiting with no timeout.
            while (downloadManager.State.State != DownloadState.Finished && downloadManager.State.State != DownloadState.UnknownError && downloadManager.State.State != DownloadState.FileNotFound)
            {
                System.Threading.Thread.Sleep(1000);
            }

            // Stops the manager after the loop, waiting up to 100 for it.
            downloadManager.StopAndWait(100);


        }
    }
}
