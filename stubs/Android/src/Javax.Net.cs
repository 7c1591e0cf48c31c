// Stands in for Mono.Android: Javax.Net (SocketFactory).
using System;
using Android.Runtime;
using Java.Net;

namespace Javax.Net
{
    public abstract class SocketFactory : Java.Lang.Object
    {
        protected SocketFactory()
        {
        }

        protected SocketFactory(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public virtual Socket CreateSocket()
        {
            throw new SocketException("Unconnected sockets not implemented");
        }

        public abstract Socket CreateSocket(string host, int port);

        public abstract Socket CreateSocket(string host, int port, InetAddress localHost, int localPort);

        public abstract Socket CreateSocket(InetAddress host, int port);

        public abstract Socket CreateSocket(InetAddress address, int port, InetAddress localAddress, int localPort);
    }
}
