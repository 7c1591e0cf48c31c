// Stands in for Mono.Android: Javax.Net.Ssl (SSLContext, SSLSocketFactory, SSLSocket over .NET's SslStream,
// HttpsURLConnection: an HTTPS connection uses the TLS versions its socket factory's sockets enable).
using System;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Security.Authentication;
using Android.Runtime;
using Java.Net;

namespace Javax.Net.Ssl
{
    public class SSLException : Java.IO.IOException
    {
        public SSLException(string message) : base(message) { }
        public SSLException(string message, System.Exception inner) : base(message, inner) { }
    }

    public class SSLHandshakeException : SSLException
    {
        public SSLHandshakeException(string message) : base(message) { }
        public SSLHandshakeException(string message, System.Exception inner) : base(message, inner) { }
    }

    public interface IKeyManager : IJavaObject
    {
    }

    public interface ITrustManager : IJavaObject
    {
    }

    public abstract class SSLSocketFactory : Javax.Net.SocketFactory
    {
        private static SSLSocketFactory defaultFactory;

        protected SSLSocketFactory()
        {
        }

        protected SSLSocketFactory(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public static Javax.Net.SocketFactory Default
        {
            get { return defaultFactory ?? (defaultFactory = new TlsSocketFactory()); }
        }

        public abstract Socket CreateSocket(Socket s, string host, int port, bool autoClose);

        public abstract string[] GetDefaultCipherSuites();

        public abstract string[] GetSupportedCipherSuites();
    }

    /// <summary>A TLS client socket: the TLS handshake runs over the TCP connection on first use.</summary>
    public abstract class SSLSocket : Socket
    {
        protected SSLSocket()
        {
        }

        public abstract string[] GetEnabledProtocols();

        public abstract void SetEnabledProtocols(string[] protocols);

        public abstract string[] GetSupportedProtocols();

        public abstract void StartHandshake();
    }

    public sealed class SSLContext : Java.Lang.Object
    {
        private bool initialized;

        private SSLContext(string protocol)
        {
            Protocol = protocol;
        }

        public string Protocol { get; }

        public static SSLContext GetInstance(string protocol)
        {
            switch (protocol)
            {
                case "TLS":
                case "TLSv1":
                case "TLSv1.1":
                case "TLSv1.2":
                case "TLSv1.3":
                case "Default":
                    return new SSLContext(protocol);
                default:
                    throw new Java.Lang.IllegalArgumentException(protocol + " SSLContext not available");
            }
        }

        /// <summary>Null managers mean the defaults: the system's trust store, no client key.</summary>
        public void Init(IKeyManager[] km, ITrustManager[] tm, Java.Security.SecureRandom random)
        {
            initialized = true;
        }

        public SSLSocketFactory SocketFactory
        {
            get
            {
                // Any context must get Init first, including "Default", which in Java comes
                // already initialized.
                if (!initialized)
                {
                    throw new Java.Lang.IllegalStateException("SSLContext is not initialized");
                }

                return new TlsSocketFactory();
            }
        }
    }

    public abstract class HttpsURLConnection : HttpURLConnection
    {
        protected HttpsURLConnection(URL url)
            : base(url)
        {
        }

        protected HttpsURLConnection(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        /// <summary>
        /// Java throws IllegalArgumentException when either factory property is set to null; this
        /// stub accepts null, and GetSslProtocols then reports SslProtocols.None.
        /// </summary>
        public static SSLSocketFactory DefaultSSLSocketFactory { get; set; } = new TlsSocketFactory();

        public SSLSocketFactory SSLSocketFactory { get; set; } = DefaultSSLSocketFactory;

        /// <summary>The TLS versions the factory's sockets enable (all the factory's socket offers).</summary>
        internal override SslProtocols GetSslProtocols()
        {
            var factory = SSLSocketFactory;

            if (factory == null)
            {
                return SslProtocols.None;
            }

            using (var socket = factory.CreateSocket())
            {
                var ssl = socket as SSLSocket;
                return ssl == null ? SslProtocols.None : TlsSocket.ToSslProtocols(ssl.GetEnabledProtocols());
            }
        }
    }

    internal sealed class HttpsConnection : HttpsURLConnection
    {
        public HttpsConnection(URL url)
            : base(url)
        {
        }
    }

    /// <summary>The platform's TLS socket factory.</summary>
    internal sealed class TlsSocketFactory : SSLSocketFactory
    {
        public override Socket CreateSocket()
        {
            return new TlsSocket();
        }

        public override Socket CreateSocket(string host, int port)
        {
            var socket = new TlsSocket();
            socket.Open(host, port, null);
            return socket;
        }

        /// <summary>
        /// localPort is not passed on, so the local port is not bound as it is on Android.
        /// </summary>
        public override Socket CreateSocket(string host, int port, InetAddress localHost, int localPort)
        {
            var socket = new TlsSocket();
            socket.Open(host, port, localHost);
            return socket;
        }

        public override Socket CreateSocket(InetAddress host, int port)
        {
            var socket = new TlsSocket();
            socket.Open(host.HostName, port, null);
            return socket;
        }

        public override Socket CreateSocket(InetAddress address, int port, InetAddress localAddress, int localPort)
        {
            var socket = new TlsSocket();
            socket.Open(address.HostName, port, localAddress);
            return socket;
        }

        /// <summary>
        /// port and autoClose are not passed on; only the wrapped socket and host reach the TLS
        /// socket.
        /// </summary>
        public override Socket CreateSocket(Socket s, string host, int port, bool autoClose)
        {
            var socket = new TlsSocket();
            socket.Layer(s, host);
            return socket;
        }

        public override string[] GetDefaultCipherSuites()
        {
            return GetSupportedCipherSuites().Where(name => name.Contains("_GCM_") || name.Contains("CHACHA20")).ToArray();
        }

        public override string[] GetSupportedCipherSuites()
        {
            // These names come from .NET's TlsCipherSuite enum rather than from the device's TLS
            // provider, so the list need not match what Android reports or what the OS will
            // negotiate.
            return Enum.GetNames(typeof(TlsCipherSuite)).Where(name => name.StartsWith("TLS_", StringComparison.Ordinal) && !name.Contains("NULL")).ToArray();
        }
    }

    internal sealed class TlsSocket : SSLSocket
    {
        private static readonly string[] Supported = { "TLSv1", "TLSv1.1", "TLSv1.2", "TLSv1.3" };

        private string[] enabled = { "TLSv1.2", "TLSv1.3" };
        private SslStream stream;

        public void Open(string host, int port, InetAddress localAddress)
        {
            Connect(host, port, localAddress);
        }

        public void Layer(Socket socket, string host)
        {
            Adopt(socket, host);
        }

        public override string[] GetEnabledProtocols()
        {
            return (string[])enabled.Clone();
        }

        public override void SetEnabledProtocols(string[] protocols)
        {
            if (protocols == null || protocols.Any(p => !Supported.Contains(p)))
            {
                throw new Java.Lang.IllegalArgumentException("Protocol not supported: " + string.Join(",", protocols ?? new string[0]));
            }

            enabled = (string[])protocols.Clone();
        }

        public override string[] GetSupportedProtocols()
        {
            return (string[])Supported.Clone();
        }

        public override void StartHandshake()
        {
            if (stream != null)
            {
                return;
            }

            try
            {
                stream = new SslStream(NetworkStream, false);
                stream.AuthenticateAsClient(Host, null, ToSslProtocols(enabled), true);
            }
            catch (AuthenticationException ex)
            {
                stream = null;
                throw new SSLHandshakeException(ex.Message, ex);
            }
        }

        public override Stream InputStream
        {
            get
            {
                StartHandshake();
                return stream;
            }
        }

        public override Stream OutputStream
        {
            get
            {
                StartHandshake();
                return stream;
            }
        }

        public override void Close()
        {
            stream?.Dispose();
            stream = null;
            base.Close();
        }

        internal static SslProtocols ToSslProtocols(string[] protocols)
        {
            var result = SslProtocols.None;

            foreach (var protocol in protocols ?? new string[0])
            {
                switch (protocol)
                {
#pragma warning disable SYSLIB0039 // the old versions are what Android names; the OS may refuse them
                    case "TLSv1": result |= SslProtocols.Tls; break;
                    case "TLSv1.1": result |= SslProtocols.Tls11; break;
#pragma warning restore SYSLIB0039
                    case "TLSv1.2": result |= SslProtocols.Tls12; break;
                    case "TLSv1.3": result |= SslProtocols.Tls13; break;
                }
            }

            return result;
        }
    }
}
