/*
 * Mutable holder for one request's URI, method, headers, content type, body object and optional
 * timeout, filled by HttpClient and read by HttpNativeStack.
 */
using System;
using System.Collections.Generic;

namespace Dorladex.Http {
    internal sealed class HttpRequest {
        private Uri uri;
        private string method;
        private Dictionary<string, string> headers;
        private string contentType;
        private object entity;
        private TimeSpan? timeout;

        public HttpRequest(Uri url, string method, Dictionary<string, string> headers,
                           string contentType, object entity, TimeSpan? timeout) {
            this.uri = url;
            this.method = method;
            this.headers = headers;
            this.contentType = contentType;
            this.entity = entity;
            this.timeout = timeout;
        }

        /// <summary>
        /// For bodiless requests such as GET and DELETE: content type and entity stay null, so the
        /// native stack writes no body.
        /// </summary>
        public HttpRequest(Uri url, string method, Dictionary<string, string> headers, TimeSpan? timeout) :
            this(url, method, headers, null, null, timeout) { }

        public string ContentType {
            get { return this.contentType; }
            set { this.contentType = value; }
        }

        /// <summary>
        /// Any non-null entity is serialized to JSON by the native stack and requires a JSON
        /// ContentType.
        /// </summary>
        public object Entity {
            get { return this.entity; }
            set { this.entity = value; }
        }

        /// <summary>
        /// Must be non-null when sent, since HttpNativeStack enumerates it to set request
        /// properties.
        /// </summary>
        public Dictionary<string, string> Headers {
            get { return this.headers; }
            set { this.headers = value; }
        }

        public string Method {
            get { return this.method; }
            set { this.method = value; }
        }

        /// <summary>
        /// Null means the native stack's 30-second connect and read defaults.
        /// </summary>
        public TimeSpan? Timeout {
            get { return this.timeout; }
            set { this.timeout = value; }
        }

        public Uri Uri {
            get { return this.uri; }
            set { this.uri = value; }
        }
    }
}
