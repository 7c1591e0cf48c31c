/*
 * Performs HTTP requests over Java's HttpURLConnection. HttpNativeStack.Execute configures the
 * connection (TLS socket factory, method, gzip acceptance, headers, timeouts), writes any JSON
 * body, connects, then reads the status, content type and, for 2xx, the body, which it gunzips and
 * parses into a ServiceResponse when it is JSON. Each stage has its own try block; on failure it
 * calls the callback with a null response and an HttpException and returns, while success ends
 * with one callback carrying the response. HTTPS connections share one static socket factory that
 * enables TLS 1.1 and 1.2 on each socket.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;

using Javax.Net.Ssl;

using Java.Security;
using Java.Net;

using System.Threading;

namespace Dorladex.Http {
    internal abstract class HttpStack {
        public abstract void Execute(HttpRequest request, Action<HttpResponse, Exception> callback);
    }

    internal class HttpNativeStack : HttpStack {
        /// <summary>
        /// Shared by every HTTPS connection this type opens.
        /// </summary>
        private static readonly HttpNativeStackSslFactory SslFactory = new HttpNativeStackSslFactory();

        public HttpNativeStack() { }

        /// <summary>
        /// Being async void, this returns to its caller at the first incomplete await; the result
        /// arrives only through the callback, on whatever thread resumes the method.
        /// </summary>
        public override async void Execute(HttpRequest request, Action<HttpResponse, Exception> callback) {
            HttpURLConnection conn = null;

            try {
                var url = new URL(request.Uri.ToString());
                conn = (HttpURLConnection)url.OpenConnection();

                var https = conn as HttpsURLConnection;

                if (https != null) {
                    https.SSLSocketFactory = HttpNativeStack.SslFactory;
                }

                conn.RequestMethod = request.Method;
                conn.DoInput = true;

                // Advertises gzip; the reply is decompressed below only when it is both marked and
                // shaped as gzip.
                conn.SetRequestProperty("Accept-Encoding", "gzip");

                // set headers
                foreach (var header in request.Headers) {
                    // Caller headers are set after Accept-Encoding, so a caller-supplied
                    // Accept-Encoding replaces it.
                    conn.SetRequestProperty(header.Key, header.Value);
                }

                // set body content if any
                if (request.Entity != null) {
                    // Only JSON bodies are supported; this exception is caught below and delivered
                    // to the callback as an HttpException with Error status.
                    if (!HttpContentType.IsJson(request.ContentType)) {
                        throw new ArgumentOutOfRangeException(
                            "ContentType", "Only JSON is allowed as Content-Type");
                    }

                    conn.DoOutput = true;

                    conn.SetRequestProperty("Content-Type", request.ContentType);
                }

                // One value drives both timeouts in milliseconds, so TimeSpan.FromSeconds(5) sets
                // 5000 for connect and for read; the cast truncates fractions.
                if (request.Timeout != null) {
                    var ts = request.Timeout.Value;

                    conn.ReadTimeout = (int) ts.TotalMilliseconds;
                    conn.ConnectTimeout = (int) ts.TotalMilliseconds;
                } else {
                    conn.ConnectTimeout = 30000;
                    conn.ReadTimeout = 30000;
                }

                if (request.Entity != null) {
                    conn.DoOutput = true;
                    
                    // Disposing the writer flushes the serialized JSON in StreamWriter's default
                    // UTF-8 encoding.
                    using (var output = conn.OutputStream)
                    using (var writer = new StreamWriter(output))
                    {
                        var entityString = Utilities.JsonUtility.Serialize(request.Entity);

                        await writer.WriteAsync(entityString);
                    }

                }
            } catch (Java.IO.IOException ex) {
                callback.Invoke(null, new HttpException(ex));
                return;
            } catch (Exception ex) {
                callback.Invoke(null, new HttpException(ex));
                return;
            }

            try {
                await conn.ConnectAsync();
            } catch (Java.IO.IOException ex) {
                callback.Invoke(null, new HttpException(ex));
                return;
            } catch (Exception ex) {
                callback.Invoke(null, new HttpException(ex));
                return;
            }

            byte[] buffer = null;
            var serviceResponse = default(Models.ServiceResponse);
            var statusCode = default(HttpStatusCode);

            var contentType = default(string);

            // receive response
            try {
                statusCode = (HttpStatusCode)conn.ResponseCode;

                contentType = conn.ContentType ?? String.Empty;

                // Only 2xx replies are read; for other statuses the body stays null and
                // ServiceResponse keeps its default, leaving the caller to act on StatusCode.
                if ((int)statusCode >= 200 && (int)statusCode < 300) {
                    buffer = Utilities.StreamUtility.Read(conn.InputStream);

                    // Decompresses only when the header mentions gzip and the first two bytes are
                    // the gzip magic number, so an already-decoded body under a gzip header is
                    // kept as read.
                    if (conn.ContentEncoding != null && conn.ContentEncoding.Contains("gzip") && Utilities.GzipUtility.IsGzip(buffer)) {
                        buffer = Utilities.GzipUtility.Decompress(buffer);
                    }

                    // A parse error falls into the catch below and replaces the whole response
                    // with an HttpException.
                    if (HttpContentType.IsJson(contentType)) {
                        serviceResponse = Utilities.JsonUtility.Deserialize<Models.ServiceResponse>(buffer);
                    }
                }

                conn.Dispose();
            } catch (Java.IO.IOException ex) {
                callback.Invoke(null, new HttpException(ex));
                return;
            } catch (Exception ex) {
                callback.Invoke(null, new HttpException(ex));
                return;
            }

            callback.Invoke(new HttpResponse(statusCode, contentType, buffer, serviceResponse), null);
        }

        /// <summary>
        /// Wraps the default TLS socket factory and passes each created socket through EnableTls;
        /// cipher suite queries go straight to the wrapped factory.
        /// </summary>
        private class HttpNativeStackSslFactory : SSLSocketFactory {
            private SSLSocketFactory underlying;

            public HttpNativeStackSslFactory() {
                var context = SSLContext.GetInstance("TLS");
                // Null key managers, trust managers and random source select the platform
                // defaults.
                context.Init(null, null, null);

                this.underlying = context.SocketFactory;
            }

            public override Java.Net.Socket CreateSocket()
            {
                return this.EnableTls(this.underlying.CreateSocket());
            }

            public override Java.Net.Socket CreateSocket(InetAddress address, int port, InetAddress localAddress, int localPort)
            {
                return this.EnableTls(this.underlying.CreateSocket(address, port, localAddress, localPort));
            }

            public override Java.Net.Socket CreateSocket(InetAddress host, int port)
            {
                return this.EnableTls(this.underlying.CreateSocket(host, port));
            }

            public override Java.Net.Socket CreateSocket(Java.Net.Socket s, string host, int port, bool autoClose)
            {
                return this.EnableTls(this.underlying.CreateSocket(s, host, port, autoClose));
            }

            public override Java.Net.Socket CreateSocket(string host, int port)
            {
                return this.EnableTls(this.underlying.CreateSocket(host, port));
            }

            public override Java.Net.Socket CreateSocket(string host, int port, InetAddress localHost, int localPort)
            {
                return this.EnableTls(this.underlying.CreateSocket(host, port, localHost, localPort));
            }

            public override string[] GetDefaultCipherSuites()
            {
                return this.underlying.GetDefaultCipherSuites();
            }

            public override string[] GetSupportedCipherSuites()
            {
                return this.underlying.GetSupportedCipherSuites();
            }

            /// <summary>
            /// Null and non-SSL sockets pass through unchanged; SSL sockets get exactly TLSv1.1 and
            /// TLSv1.2 as their enabled protocols, replacing any others.
            /// </summary>
            private Java.Net.Socket EnableTls(Java.Net.Socket socket) {
                if (socket != null) {
                    var ssl = socket as SSLSocket;

                    if (ssl != null) {
                        // Android 4.1 has TLSv1.1 and TLSv1.2 but they are not enabled by default
                        ssl.SetEnabledProtocols(new[] { "TLSv1.1", "TLSv1.2" });
                    }
                }

                return socket;
            }
        }
    }
}
