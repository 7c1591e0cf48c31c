// Stands in for the app's backend API server (the real one cannot be had here). Listens on 127.0.0.1 under
// /prism/api/v1.0/ (the base path EnvironmentViewModel builds), hands each request to the Backend and writes its
// reply: JSON (gzip when the client asks), or image/statement bytes.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Dorladex.Server
{
    public sealed class ApiServer : IDisposable
    {
        public const string BasePath = "/prism/api/v1.0/";

        private readonly HttpListener listener;
        private readonly Backend backend;

        private ApiServer(HttpListener listener, int port, Backend backend)
        {
            this.listener = listener;
            this.backend = backend;
            Port = port;
            backend.Log = line => Log?.Invoke(line);
        }

        /// <summary>Starts listening on 127.0.0.1:port; port 0 picks a free one.</summary>
        public static ApiServer Start(int port = 0)
        {
            var backend = new Backend(Path.Combine(AppContext.BaseDirectory, "Data"));
            for (int attempt = 0; ; attempt++)
            {
                int p = port != 0 ? port : FreePort();
                var listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try
                {
                    listener.Start();
                }
                catch (HttpListenerException) when (port == 0 && attempt < 5)
                {
                    listener.Close();
                    continue;
                }

                var server = new ApiServer(listener, p, backend);
                Task.Run(server.Accept);
                return server;
            }
        }

        public int Port { get; }

        public string BaseUrl => "http://127.0.0.1:" + Port + BasePath;

        /// <summary>Receives one line per request, and the codes the backend would send by text or e-mail.</summary>
        public Action<string> Log { get; set; }

        /// <summary>How long an access token lives (ExpiresIn is sent in whole minutes).</summary>
        public TimeSpan TokenLifetime { get => backend.TokenLifetime; set => backend.TokenLifetime = value; }

        /// <summary>How long a biller sync runs before its result shows.</summary>
        public TimeSpan SyncDuration { get => backend.SyncDuration; set => backend.SyncDuration = value; }

        public void Dispose()
        {
            try { listener.Stop(); } catch (ObjectDisposedException) { }
            listener.Close();
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private async Task Accept()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                _ = Task.Run(() => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            try
            {
                string body;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();

                var path = Uri.UnescapeDataString(request.Url.AbsolutePath);
                Reply reply = path.StartsWith(BasePath, StringComparison.Ordinal)
                    ? backend.Handle(request.HttpMethod, path.Substring(BasePath.Length - 1), body,
                        request.Headers["Authorization"], "http://" + request.UserHostName + BasePath)
                    : Reply.NotFound();

                var bytes = reply.Body;
                response.StatusCode = reply.Status;
                response.ContentType = reply.ContentType;
                var encoding = request.Headers["Accept-Encoding"] ?? string.Empty;
                if (bytes.Length > 0 && encoding.IndexOf("gzip", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    using (var packed = new MemoryStream())
                    {
                        using (var gzip = new GZipStream(packed, CompressionLevel.Fastest, true))
                            gzip.Write(bytes, 0, bytes.Length);
                        bytes = packed.ToArray();
                    }
                    response.AddHeader("Content-Encoding", "gzip");
                }
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
                Log?.Invoke(request.HttpMethod + " " + path + " -> " + reply.Status + (reply.Code != null ? " " + reply.Code : string.Empty));
            }
            catch (Exception e)
            {
                Log?.Invoke(request.HttpMethod + " " + request.Url.AbsolutePath + " failed: " + e);
                try { response.StatusCode = 500; } catch (InvalidOperationException) { }
            }
            finally
            {
                try { response.Close(); } catch (Exception) { }
            }
        }
    }

    /// <summary>One HTTP reply: status, content type and body, with the application error code for the log.</summary>
    internal sealed class Reply
    {
        public int Status = 200;
        public string ContentType = "application/json; charset=utf-8";
        public byte[] Body = new byte[0];
        public string Code;

        public static Reply NotFound() => new Reply { Status = 404, ContentType = "text/plain" };

        public static Reply Data(string contentType, byte[] body) => new Reply { ContentType = contentType, Body = body };
    }
}
