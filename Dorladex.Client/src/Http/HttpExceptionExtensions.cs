using System;
using System.Net;
using Java.IO;
using System.Threading;

using Javax.Net.Ssl;

namespace Dorladex.Http {
    internal static class JIOExceptionExtensions {
        public static HttpExceptionStatus ToHttpExceptionStatus(this IOException exception) {
            // Order matters: SSL failures are matched before the broader connection errors, and
            // anything unlisted maps to Error.
            switch (exception)
            {
                case Java.Net.SocketTimeoutException _:
                    return HttpExceptionStatus.Timeout;
                case SSLException _:
                    return HttpExceptionStatus.SecureChannelFailure;
                case Java.Net.ConnectException _:
                case Java.Net.NoRouteToHostException _:
                case Java.Net.UnknownHostException _:
                    return HttpExceptionStatus.NetworkUnavailable;
                default:
                    return HttpExceptionStatus.Error;
            }
        }
    }

    internal static class WebExceptionExtensions {
        // crappy workaround to avoid MoMonoTouchSdk/MonoAndroid API limitations...
        // ..."As you've seen the Mono library used in Android, does not contain all the classes that the full
        // .NET framework contains although most important things are present. This means WebExceptionStatus
        // is not available. For situations where you want to use WebExceptionStatus, you can add the integer value
        // of the relevant enum."

        private const int NameResolutionFailure = 1;                // Name resolution failure
        private const int ConnectFailure = 2;                       // Could not make a connection to the remote computer
        private const int RequestCanceled = 6;                      // Request canceled
        private const int ProtocolError = 7;                        // Server's response is not a valid HTTP response
        private const int SecureChannelFailure = 10;                // The error occurred while establishing a connection using SSL
        private const int ProxyNameResolutionFailure = 15;          // Name resolution failure for the proxy server

        public static HttpExceptionStatus ToHttpExceptionStatus(this WebException exception) {
            // Compared as an integer against the WebExceptionStatus values below.
            var status = (int)exception.Status;

            switch (status) {
                case NameResolutionFailure:
                    return HttpExceptionStatus.NetworkUnavailable;
                case ConnectFailure:
                    return HttpExceptionStatus.NetworkUnavailable;
                case RequestCanceled:
                    return HttpExceptionStatus.RequestCanceled;
                case ProtocolError:
                    // The cast assumes an HTTP response is present. Statuses other than 404 and
                    // 502 fall through to the message check.
                    var response = (HttpWebResponse)exception.Response;

                    if (response.StatusCode == HttpStatusCode.NotFound) {
                        return HttpExceptionStatus.ResourceNotFound;
                    } else if (response.StatusCode == HttpStatusCode.BadGateway) {
                        return HttpExceptionStatus.NetworkUnavailable;
                    }

                    break;
                case SecureChannelFailure:
                    return HttpExceptionStatus.SecureChannelFailure;
                case ProxyNameResolutionFailure:
                    return HttpExceptionStatus.NetworkUnavailable;
            }

            // ugly hack to detect offline mode
            var nativeMessage = exception.Message;

            if (nativeMessage != null && nativeMessage.IndexOf("offline", StringComparison.OrdinalIgnoreCase) != -1) {
                return HttpExceptionStatus.NetworkUnavailable;
            } else {
                return HttpExceptionStatus.Error;
            }
        }
    }
}
