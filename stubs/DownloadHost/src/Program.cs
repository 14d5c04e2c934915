// Stand-in for the vendor's download host: start it with the folder to serve and the port,
// then point the programs at it with http_proxy=http://127.0.0.1:PORT.
using System;
using System.IO;
using System.Threading;

namespace DownloadHost
{
    class Program
    {
        static void Main(string[] args)
        {
            var folder = args.Length > 0 ? args[0] : Directory.GetCurrentDirectory();
            var port = args.Length > 1 ? int.Parse(args[1]) : 8080;
            using (var host = new FileHost(folder, port))
            {
                host.Start();
                Console.WriteLine($"Serving {Path.GetFullPath(folder)} on http://127.0.0.1:{host.Port}/ (use it as http_proxy).");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
