// Stands in for Mono.Android: Java.Net (URL, URLConnection, HttpURLConnection, Socket, InetAddress and the socket
// exceptions). An HttpURLConnection does real HTTP by handing the request on to System.Net.Http.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Security.Authentication;
using System.Threading;
using System.Threading.Tasks;
using Android.Runtime;

namespace Java.Net
{
    public class SocketException : Java.IO.IOException
    {
        public SocketException() { }
        public SocketException(string message) : base(message) { }
        public SocketException(string message, System.Exception inner) : base(message, inner) { }
    }

    public class ConnectException : SocketException
    {
        public ConnectException(string message) : base(message) { }
        public ConnectException(string message, System.Exception inner) : base(message, inner) { }
    }

    public class NoRouteToHostException : SocketException
    {
        public NoRouteToHostException(string message) : base(message) { }
        public NoRouteToHostException(string message, System.Exception inner) : base(message, inner) { }
    }

    public class SocketTimeoutException : Java.IO.InterruptedIOException
    {
        public SocketTimeoutException(string message) : base(message) { }
        public SocketTimeoutException(string message, System.Exception inner) : base(message, inner) { }
    }

    public class UnknownHostException : Java.IO.IOException
    {
        public UnknownHostException(string message) : base(message) { }
        public UnknownHostException(string message, System.Exception inner) : base(message, inner) { }
    }

    public class MalformedURLException : Java.IO.IOException
    {
        public MalformedURLException(string message) : base(message) { }
    }

    public class ProtocolException : Java.IO.IOException
    {
        public ProtocolException(string message) : base(message) { }
    }

    public class InetAddress : Java.Lang.Object
    {
        internal InetAddress(System.Net.IPAddress address, string hostName)
        {
            Address = address;
            HostName = hostName ?? address.ToString();
        }

        internal System.Net.IPAddress Address { get; }

        public string HostName { get; }

        public string HostAddress
        {
            get { return Address.ToString(); }
        }

        public static InetAddress GetByName(string host)
        {
            // A null or empty host is not mapped to the loopback address as Java's getByName does;
            // it goes on to Dns.GetHostAddresses instead.
            if (System.Net.IPAddress.TryParse(host, out var literal))
            {
                return new InetAddress(literal, host);
            }

            try
            {
                return new InetAddress(System.Net.Dns.GetHostAddresses(host)[0], host);
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                throw new UnknownHostException(host, ex);
            }
        }

        public override string ToString()
        {
            return HostName + "/" + HostAddress;
        }
    }

    /// <summary>A client TCP socket.</summary>
    public class Socket : Java.Lang.Object
    {
        private System.Net.Sockets.TcpClient client;

        public Socket()
        {
        }

        public Socket(string host, int port)
        {
            Connect(host, port, null);
        }

        public Socket(InetAddress address, int port)
        {
            Connect(address.HostAddress, port, null);
        }

        internal string Host { get; private set; }

        internal System.Net.Sockets.TcpClient Client
        {
            get { return client; }
        }

        public bool IsConnected
        {
            // After Close this turns false, whereas Java's isConnected stays true once the socket
            // has connected.
            get { return client != null && client.Connected; }
        }

        public bool IsClosed { get; private set; }

        public virtual Stream InputStream
        {
            get { return NetworkStream; }
        }

        public virtual Stream OutputStream
        {
            get { return NetworkStream; }
        }

        internal Stream NetworkStream
        {
            get
            {
                if (!IsConnected)
                {
                    throw new SocketException("Socket is not connected");
                }

                return client.GetStream();
            }
        }

        internal void Connect(string host, int port, InetAddress localAddress)
        {
            try
            {
                client = localAddress == null
                    ? new System.Net.Sockets.TcpClient()
                    : new System.Net.Sockets.TcpClient(new System.Net.IPEndPoint(localAddress.Address, 0));
                client.Connect(host, port);
                Host = host;
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                throw HttpEngine.ToJava(ex, host);
            }
        }

        internal void Adopt(Socket other, string host)
        {
            client = other.client;
            Host = host;
        }

        public virtual void Close()
        {
            IsClosed = true;
            client?.Dispose();
            client = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
            }

            base.Dispose(disposing);
        }
    }

    public sealed class URL : Java.Lang.Object
    {
        public URL(string spec)
        {
            // Only http and https are accepted; Java's URL also takes schemes such as file, ftp
            // and jar, which throw MalformedURLException here.
            if (!System.Uri.TryCreate(spec, UriKind.Absolute, out var uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
            {
                throw new MalformedURLException(spec == null ? "null" : "Unknown protocol or malformed URL: " + spec);
            }

            Uri = uri;
        }

        internal System.Uri Uri { get; }

        public string Protocol { get { return Uri.Scheme; } }
        public string Host { get { return Uri.Host; } }
        public int Port { get { return Uri.IsDefaultPort ? -1 : Uri.Port; } }
        public string Path { get { return Uri.AbsolutePath; } }
        public string Query { get { return Uri.Query.Length > 0 ? Uri.Query.Substring(1) : null; } }

        public URLConnection OpenConnection()
        {
            return Uri.Scheme == "https" ? new Javax.Net.Ssl.HttpsConnection(this) : (URLConnection)new HttpConnection(this);
        }

        public override string ToString()
        {
            return Uri.OriginalString;
        }
    }

    public abstract class URLConnection : Java.Lang.Object
    {
        internal readonly List<KeyValuePair<string, string>> requestProperties = new List<KeyValuePair<string, string>>();

        protected URLConnection(URL url)
        {
            Url = url;
            DoInput = true;
        }

        protected URLConnection(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public URL Url { get; }

        protected bool Connected { get; set; }

        public bool DoInput { get; set; }

        public virtual bool DoOutput { get; set; }

        /// <summary>
        /// Starts false here; in Java it starts from the default, which is true unless changed.
        /// </summary>
        public bool UseCaches { get; set; }

        /// <summary>Milliseconds; 0 waits forever.</summary>
        public int ConnectTimeout { get; set; }

        /// <summary>Milliseconds; 0 waits forever.</summary>
        public int ReadTimeout { get; set; }

        public string ContentType
        {
            get { return GetHeaderField("Content-Type"); }
        }

        public string ContentEncoding
        {
            get { return GetHeaderField("Content-Encoding"); }
        }

        public int ContentLength
        {
            get { return int.TryParse(GetHeaderField("Content-Length"), out var length) ? length : -1; }
        }

        public abstract Stream InputStream { get; }

        public abstract Stream OutputStream { get; }

        public abstract void Connect();

        public Task ConnectAsync()
        {
            return Task.Run(() => Connect());
        }

        public abstract string GetHeaderField(string name);

        public void SetRequestProperty(string key, string value)
        {
            CheckNotConnected();
            requestProperties.RemoveAll(p => string.Equals(p.Key, key, StringComparison.OrdinalIgnoreCase));
            requestProperties.Add(new KeyValuePair<string, string>(key, value));
        }

        public void AddRequestProperty(string key, string value)
        {
            CheckNotConnected();
            requestProperties.Add(new KeyValuePair<string, string>(key, value));
        }

        public string GetRequestProperty(string key)
        {
            // This still answers after connecting; Java's getRequestProperty throws
            // IllegalStateException once connected.
            return requestProperties.LastOrDefault(p => string.Equals(p.Key, key, StringComparison.OrdinalIgnoreCase)).Value;
        }

        protected void CheckNotConnected()
        {
            if (Connected)
            {
                throw new Java.Lang.IllegalStateException("Already connected");
            }
        }

        public override string ToString()
        {
            return GetType().Name + ":" + Url;
        }
    }

    /// <summary>
    /// An HTTP exchange: the request is collected (method, headers, body written to OutputStream) and sent with
    /// System.Net.Http when the connection connects (Connect, ConnectAsync, or the first read of the reply).
    /// As on Android, a request that asks for gzip itself gets the raw compressed body and its Content-Encoding;
    /// one that does not gets gzip transparently.
    /// </summary>
    public abstract class HttpURLConnection : URLConnection
    {
        private static readonly string[] Methods = { "OPTIONS", "GET", "HEAD", "POST", "PUT", "DELETE", "TRACE", "PATCH" };

        private string requestMethod = "GET";
        private MemoryStream output;
        private HttpEngine.Reply reply;

        protected HttpURLConnection(URL url)
            : base(url)
        {
            InstanceFollowRedirects = true;
        }

        protected HttpURLConnection(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public bool InstanceFollowRedirects { get; set; }

        public string RequestMethod
        {
            get { return requestMethod; }
            set
            {
                // Once connected this throws IllegalStateException, where Java's setRequestMethod
                // throws ProtocolException.
                CheckNotConnected();

                if (!Methods.Contains(value))
                {
                    throw new ProtocolException("Invalid HTTP method: " + value);
                }

                requestMethod = value;
            }
        }

        public int ResponseCode
        {
            get
            {
                Connect();
                return reply.StatusCode;
            }
        }

        public string ResponseMessage
        {
            get
            {
                Connect();
                return reply.ReasonPhrase;
            }
        }

        public override Stream OutputStream
        {
            get
            {
                CheckNotConnected();

                if (!DoOutput)
                {
                    throw new ProtocolException("cannot write request body after response has been read");
                }

                if (requestMethod == "GET")
                {
                    requestMethod = "POST";
                }

                return output ?? (output = new MemoryStream());
            }
        }

        /// <summary>The body of a 2xx-3xx reply; an error status throws, as Java does (see ErrorStream).</summary>
        public override Stream InputStream
        {
            get
            {
                Connect();

                // Only 404 and 410 give FileNotFoundException, as in the desktop JDK; Android's
                // OkHttp-based connection throws FileNotFoundException for every status of 400 or
                // above.
                if (reply.StatusCode >= 400)
                {
                    if (reply.StatusCode == 404 || reply.StatusCode == 410)
                    {
                        throw new Java.IO.FileNotFoundException(Url.ToString());
                    }

                    throw new Java.IO.IOException("Server returned HTTP response code: " + reply.StatusCode + " for URL: " + Url);
                }

                return new MemoryStream(reply.Body, false);
            }
        }

        public Stream ErrorStream
        {
            get { return Connected && reply.StatusCode >= 400 && reply.Body.Length > 0 ? new MemoryStream(reply.Body, false) : null; }
        }

        public override void Connect()
        {
            lock (this)
            {
                if (reply != null)
                {
                    return;
                }

                reply = HttpEngine.Send(this, requestMethod, output?.ToArray(), GetSslProtocols());
                Connected = true;
            }
        }

        public override string GetHeaderField(string name)
        {
            Connect();
            return reply.GetHeader(name);
        }

        public void Disconnect()
        {
            reply = null;
            output = null;
        }

        internal virtual SslProtocols GetSslProtocols()
        {
            return SslProtocols.None;
        }
    }

    internal sealed class HttpConnection : HttpURLConnection
    {
        public HttpConnection(URL url)
            : base(url)
        {
        }
    }

    /// <summary>Sends a connection's request through System.Net.Http and keeps the reply.</summary>
    internal static class HttpEngine
    {
        private static readonly Dictionary<(SslProtocols, bool), HttpClient> clients = new Dictionary<(SslProtocols, bool), HttpClient>();

        internal sealed class Reply
        {
            public int StatusCode;
            public string ReasonPhrase;
            public byte[] Body;
            public List<KeyValuePair<string, string>> Headers = new List<KeyValuePair<string, string>>();

            public string GetHeader(string name)
            {
                var values = Headers.Where(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase)).Select(h => h.Value).ToArray();
                // Repeated headers come back joined with ", " (two Set-Cookie lines give one
                // string), where Java's getHeaderField returns only the last value.
                return values.Length == 0 ? null : string.Join(", ", values);
            }
        }

        private static HttpClient GetClient(SslProtocols protocols, bool followRedirects)
        {
            lock (clients)
            {
                if (!clients.TryGetValue((protocols, followRedirects), out var client))
                {
                    var handler = new SocketsHttpHandler
                    {
                        AllowAutoRedirect = followRedirects,
                        AutomaticDecompression = System.Net.DecompressionMethods.None,
                        UseCookies = false,
                    };

                    handler.SslOptions.EnabledSslProtocols = protocols;
                    client = new HttpClient(handler) { Timeout = Timeout.InfiniteTimeSpan };
                    clients[(protocols, followRedirects)] = client;
                }

                return client;
            }
        }

        public static Reply Send(HttpURLConnection connection, string method, byte[] body, SslProtocols protocols)
        {
            var request = new HttpRequestMessage(new System.Net.Http.HttpMethod(method), connection.Url.Uri);

            if (body != null)
            {
                request.Content = new ByteArrayContent(body);
            }

            var transparentGzip = connection.GetRequestProperty("Accept-Encoding") == null;

            foreach (var property in connection.requestProperties)
            {
                if (!request.Headers.TryAddWithoutValidation(property.Key, property.Value) && request.Content != null)
                {
                    request.Content.Headers.TryAddWithoutValidation(property.Key, property.Value);
                }
            }

            if (transparentGzip)
            {
                request.Headers.TryAddWithoutValidation("Accept-Encoding", "gzip");
            }

            var connectTimeout = connection.ConnectTimeout;
            var readTimeout = connection.ReadTimeout;

            using (var cancel = new CancellationTokenSource())
            {
                // One deadline covers the whole exchange and is set only when both timeouts are
                // positive: 5000 and 10000 give 15000 ms in all, while 5000 and 0 give no limit,
                // where Java bounds connecting and each read separately.
                if (connectTimeout > 0 && readTimeout > 0)
                {
                    cancel.CancelAfter(connectTimeout + readTimeout);
                }

                try
                {
                    var client = GetClient(protocols, connection.InstanceFollowRedirects);

                    // ResponseContentRead buffers the whole body before Connect returns, so
                    // nothing is read lazily as from Java's socket-backed stream.
                    using (var response = client.SendAsync(request, HttpCompletionOption.ResponseContentRead, cancel.Token).GetAwaiter().GetResult())
                    {
                        var reply = new Reply
                        {
                            StatusCode = (int)response.StatusCode,
                            ReasonPhrase = response.ReasonPhrase,
                            Body = response.Content.ReadAsByteArrayAsync(cancel.Token).GetAwaiter().GetResult(),
                        };

                        foreach (var header in response.Headers.Concat(response.Content.Headers))
                        {
                            foreach (var value in header.Value)
                            {
                                reply.Headers.Add(new KeyValuePair<string, string>(header.Key, value));
                            }
                        }

                        if (transparentGzip && string.Equals(reply.GetHeader("Content-Encoding"), "gzip", StringComparison.OrdinalIgnoreCase))
                        {
                            using (var gzip = new GZipStream(new MemoryStream(reply.Body), CompressionMode.Decompress))
                            using (var plain = new MemoryStream())
                            {
                                gzip.CopyTo(plain);
                                reply.Body = plain.ToArray();
                            }

                            reply.Headers.RemoveAll(h => string.Equals(h.Key, "Content-Encoding", StringComparison.OrdinalIgnoreCase) || string.Equals(h.Key, "Content-Length", StringComparison.OrdinalIgnoreCase));
                        }

                        return reply;
                    }
                }
                catch (OperationCanceledException ex)
                {
                    throw new SocketTimeoutException("timeout", ex);
                }
                catch (HttpRequestException ex)
                {
                    throw ToJava(ex, connection.Url.Host);
                }
                catch (IOException ex)
                {
                    throw new Java.IO.IOException(ex.Message, ex);
                }
            }
        }

        internal static Java.IO.IOException ToJava(HttpRequestException ex, string host)
        {
            if (ex.InnerException is System.Net.Sockets.SocketException socket)
            {
                return ToJava(socket, host);
            }

            if (ex.InnerException is AuthenticationException || ex.HttpRequestError == HttpRequestError.SecureConnectionError)
            {
                return new Javax.Net.Ssl.SSLHandshakeException(ex.InnerException?.Message ?? ex.Message, ex);
            }

            switch (ex.HttpRequestError)
            {
                case HttpRequestError.NameResolutionError:
                    return new UnknownHostException("Unable to resolve host \"" + host + "\"", ex);
                case HttpRequestError.ConnectionError:
                    return new ConnectException("Failed to connect to " + host, ex);
                default:
                    return new Java.IO.IOException(ex.Message, ex);
            }
        }

        internal static Java.IO.IOException ToJava(System.Net.Sockets.SocketException ex, string host)
        {
            switch (ex.SocketErrorCode)
            {
                case System.Net.Sockets.SocketError.ConnectionRefused:
                    return new ConnectException("Failed to connect to " + host + ": " + ex.Message, ex);
                case System.Net.Sockets.SocketError.HostNotFound:
                case System.Net.Sockets.SocketError.NoData:
                case System.Net.Sockets.SocketError.TryAgain:
                    return new UnknownHostException("Unable to resolve host \"" + host + "\"", ex);
                case System.Net.Sockets.SocketError.HostUnreachable:
                case System.Net.Sockets.SocketError.NetworkUnreachable:
                case System.Net.Sockets.SocketError.NetworkDown:
                    return new NoRouteToHostException("No route to host " + host, ex);
                case System.Net.Sockets.SocketError.TimedOut:
                    return new SocketTimeoutException("failed to connect to " + host, ex);
                default:
                    return new SocketException(ex.Message, ex);
            }
        }
    }
}
