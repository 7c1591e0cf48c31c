/*
 * Read-only result of one HTTP exchange as built by HttpNativeStack.
 */
using System.Net;

namespace Dorladex.Http {
    internal sealed class HttpResponse {
        private HttpStatusCode statusCode;
        private byte[] entityBody;
        private Models.ServiceResponse serviceResponse;
        private string contentType;

        public HttpResponse(HttpStatusCode statusCode, string contentType, byte[] entityBody,
                            Models.ServiceResponse serviceResponse) {
            this.statusCode = statusCode;
            this.contentType = contentType;
            this.entityBody = entityBody;
            this.serviceResponse = serviceResponse;
        }

        public HttpStatusCode StatusCode {
            get { return this.statusCode; }
        }

        public string ContentType {
            get { return this.contentType; }
        }

        /// <summary>
        /// Null for non-2xx statuses; otherwise the body bytes, already gunzipped when the server
        /// sent gzip.
        /// </summary>
        public byte[] EntityBody {
            get { return this.entityBody; }
        }

        /// <summary>
        /// Set only for 2xx responses with a JSON content type; otherwise left at its default
        /// value.
        /// </summary>
        public Models.ServiceResponse ServiceResponse {
            get { return this.serviceResponse; }
        }
    }
}
