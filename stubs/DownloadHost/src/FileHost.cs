// Stand-in for the vendor's download host: serves the files of one folder over HTTP on this machine.
// Programs reach it as their proxy (http_proxy=http://127.0.0.1:PORT), so a request for
// http://www.vendor.example/some/file is answered with <folder>/some/file.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace DownloadHost
{
    /// <summary>
    /// Minimal HTTP server for the files below a folder; anything else is answered with 404.
    /// </summary>
    public class FileHost : IDisposable
    {
        private readonly string _root;
        private readonly TcpListener _listener;

        /// <summary>
        /// Creates a host for the given folder on 127.0.0.1 and the given port (0: any free port).
        /// </summary>
        public FileHost(string folder, int port)
        {
            _root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            _listener = new TcpListener(IPAddress.Loopback, port);
        }

        /// <summary>The port the host listens on.</summary>
        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        /// <summary>Starts answering requests.</summary>
        public void Start()
        {
            _listener.Start();
            _ = AcceptAsync();
        }

        /// <inheritdoc />
        public void Dispose()
        {
            _listener.Stop();
        }

        private async Task AcceptAsync()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                _ = Task.Run(() => ServeAsync(client));
            }
        }

        private async Task ServeAsync(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                try
                {
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    var requestLine = (await reader.ReadLineAsync())?.Split(' ');
                    long? rangeStart = null;
                    string header;
                    while (!string.IsNullOrEmpty(header = await reader.ReadLineAsync()))
                    {
                        if (header.StartsWith("Range: bytes=", StringComparison.OrdinalIgnoreCase)
                            && long.TryParse(header.Substring(13).Split('-')[0], out var start))
                        {
                            rangeStart = start;
                        }
                    }
                    var path = requestLine?.Length == 3 ? ResolvePath(requestLine[1]) : null;
                    if (path == null)
                    {
                        await WriteHeadAsync(stream, "404 Not Found", 0, null, null);
                        return;
                    }

                    using (var file = File.OpenRead(path))
                    {
                        var length = file.Length;
                        if (rangeStart >= length)
                        {
                            await WriteHeadAsync(stream, "416 Range Not Satisfiable", 0, $"bytes */{length}", null);
                            return;
                        }
                        if (rangeStart.HasValue)
                        {
                            file.Seek(rangeStart.Value, SeekOrigin.Begin);
                            await WriteHeadAsync(stream, "206 Partial Content", length - rangeStart.Value, $"bytes {rangeStart}-{length - 1}/{length}", path);
                        }
                        else
                        {
                            await WriteHeadAsync(stream, "200 OK", length, null, path);
                        }
                        await file.CopyToAsync(stream);
                    }
                }
                catch (IOException)
                {
                    // the client went away
                }
            }
        }

        /// <summary>
        /// Maps a request target (absolute URI when used as proxy, else a path) to a file below the folder, or null.
        /// </summary>
        private string ResolvePath(string target)
        {
            var localPath = target.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || target.StartsWith("https://", StringComparison.OrdinalIgnoreCase)
                ? new Uri(target).AbsolutePath
                : target.Split('?')[0];
            var fullPath = Path.GetFullPath(Path.Combine(_root, Uri.UnescapeDataString(localPath).TrimStart('/')));
            return fullPath.StartsWith(_root, StringComparison.Ordinal) && File.Exists(fullPath) ? fullPath : null;
        }

        private static Task WriteHeadAsync(Stream stream, string status, long length, string contentRange, string path)
        {
            var extension = Path.GetExtension(path ?? "").ToLowerInvariant();
            var type = extension == ".json" ? "application/json" : extension == ".xml" ? "application/xml" : "application/octet-stream";
            var head = $"HTTP/1.1 {status}\r\nContent-Length: {length}\r\nContent-Type: {type}\r\nConnection: close\r\n"
                + (contentRange != null ? $"Content-Range: {contentRange}\r\n" : "") + "\r\n";
            var bytes = Encoding.ASCII.GetBytes(head);
            return stream.WriteAsync(bytes, 0, bytes.Length);
        }
    }
}
