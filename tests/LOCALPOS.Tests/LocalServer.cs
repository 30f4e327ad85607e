/*
 * Runs a minimal HTTP responder for tests. A background loop accepts each connection, skips the
 * request headers, writes the one prepared response and closes the connection. Dispose stops the
 * listener, which makes the pending accept throw and ends the loop.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace LOCALPOS.Tests
{
    /// <summary>
    /// Serves one fixed body on 127.0.0.1 for the update and exchange-rate reads. It answers over a
    /// plain socket: Mono's HttpListener stops answering once the import screen has registered the
    /// code-page encodings.
    /// </summary>
    public sealed class LocalServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system choose a free port, which is read back into Url after Start.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

        public string Url { get; }

        public LocalServer(string body)
        {
            listener.Start();
            Url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";
            byte[] content = Encoding.UTF8.GetBytes(body);
            byte[] head = Encoding.ASCII.GetBytes($"HTTP/1.1 200 OK\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: {content.Length}\r\nConnection: close\r\n\r\n");
            Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient client;
                    try { client = await listener.AcceptTcpClientAsync(); }
                    catch { return; }
                    using (client)
                    using (NetworkStream stream = client.GetStream())
                    {
                        var reader = new StreamReader(stream, Encoding.ASCII);
                        // Request lines are read until the blank line that ends the headers; any
                        // request body is never read.
                        while (!string.IsNullOrEmpty(await reader.ReadLineAsync())) { }
                        stream.Write(head, 0, head.Length);
                        stream.Write(content, 0, content.Length);
                    }
                }
            });
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
