using System;
using System.Net;
using System.Threading.Tasks;

namespace Dorladex.Http {
    // exception encapsulated by HttpException will have
    // a status about the reason for the error.
    // for example, WebException has a WebExceptionStatus enum
    // but MonoTouch and MonoAndroid don't have the same exceptions (WebException),
    // so one solution would be to create a HttpException with
    // a HttpExceptionStatus that reflects WebExceptionStatus, NSUrlError, etc
    internal sealed class HttpException : Exception {
        private HttpExceptionStatus status;

        /// <summary>
        /// Each constructor maps its inner exception to a status. The message is left null, so
        /// callers should read Status or InnerException.
        /// </summary>
        public HttpException(Java.IO.IOException ex) : base(null, ex) {
            this.status = ex.ToHttpExceptionStatus();
        }

        public HttpException(WebException ex) : base(null, ex) {
            this.status = ex.ToHttpExceptionStatus();
        }

        /// <summary>
        /// A cancelled task is treated as a timeout.
        /// </summary>
        public HttpException(TaskCanceledException tex) : base(null, tex) {
            this.status = HttpExceptionStatus.Timeout;
        }

        /// <summary>
        /// Catch-all for anything without a specific mapping.
        /// </summary>
        public HttpException(Exception ex) : base(null, ex) {
            this.status = HttpExceptionStatus.Error;
        }

        public HttpExceptionStatus Status {
            get { return this.status; }
        }
    }
}
