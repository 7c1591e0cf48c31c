/*
 * Front end for HTTP calls: each public method resolves the URL against the configured API base,
 * wraps it with headers, body and timeout in an HttpRequest, and hands it to a lazily created
 * HttpNativeStack. Post, Get and Delete run the stack on a thread-pool worker and post the
 * callback to the caller's SynchronizationContext, while PostSync calls the stack directly from
 * the calling thread. The callback receives either a response with a null exception or a null
 * response with an exception.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Dorladex.Http {
    internal sealed class HttpClient {
        private DorladexConfiguration configuration;
        private HttpStack stack;
        private Logging.DorladexLogger logger;

        public HttpClient(DorladexConfiguration configuration, Logging.DorladexLogger logger) {
            this.configuration = configuration;
            this.logger = logger;
        }

        public void Post(string url, Dictionary<string, string> headers, string contentType,
                         object entity, TimeSpan? timeout, Action<HttpResponse, Exception> callback) {
            // The URL is resolved here, on the caller's thread, so a malformed URL, or a relative
            // one with no base, throws straight to the caller instead of reaching the callback.
            var request = new HttpRequest(this.GetUrl(url), HttpMethod.Post,
                                          headers, contentType, entity, timeout);

            this.Execute(request, callback);
        }

        public void PostSync(string url, Dictionary<string, string> headers, string contentType,
                         object entity, TimeSpan? timeout, Action<HttpResponse, Exception> callback)
        {
            var request = new HttpRequest(this.GetUrl(url), HttpMethod.Post,
                                          headers, contentType, entity, timeout);

            this.ExecuteSync(request, callback);
        }

        public void Get(string url, Dictionary<string, string> headers,
                        TimeSpan? timeout, Action<HttpResponse, Exception> callback) {
            var request = new HttpRequest(this.GetUrl(url), HttpMethod.Get, headers, timeout);

            this.Execute(request, callback);
        }

        public void Delete(string url, Dictionary<string, string> headers,
                           TimeSpan? timeout, Action<HttpResponse, Exception> callback) {
            var request = new HttpRequest(this.GetUrl(url), HttpMethod.Delete, headers, timeout);

            this.Execute(request, callback);
        }

        private void Execute(HttpRequest request, Action<HttpResponse, Exception> callback) {
            // The stack is created on the first request and shared by every later one, from either
            // Execute or ExecuteSync.
            if (this.stack == null) {
                this.stack = new HttpNativeStack();
            }

            // Captured on the calling thread so the callback runs back on that context. A thread
            // with no SynchronizationContext uses the default one, which posts to the thread pool.
            var ctx = SynchronizationContext.Current ?? new SynchronizationContext();

            // execute callback in the main thread
            ThreadPool.QueueUserWorkItem(new WaitCallback((state) => {
                this.stack.Execute(request, (response, ex) => {
                    ctx.Post(() => {
                        callback.Invoke(response, ex);
                    });
                });
            }));
        }

        /// <summary>
        /// Runs the stack from the calling thread and invokes the callback wherever the stack does,
        /// without posting to any SynchronizationContext.
        /// </summary>
        private void ExecuteSync(HttpRequest request, Action<HttpResponse, Exception> callback) {
            if (this.stack == null) {
                this.stack = new HttpNativeStack();
            }

            this.stack.Execute(request, (response, ex) => {
                callback.Invoke(response, ex);
            });
        }

        /// <summary>
        /// Absolute http/https URLs (scheme checked case-insensitively) pass through; otherwise the
        /// path is joined to ApiBaseUrl with exactly one slash, so a base ending in "/v1/" plus
        /// "/items" gives ".../v1/items". With no base the string is parsed as is and must already
        /// be absolute.
        /// </summary>
        private Uri GetUrl(string url) {
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) {
                return new Uri(url, UriKind.Absolute);
            } else if (this.configuration.ApiBaseUrl != null) {
                return new Uri(this.configuration.ApiBaseUrl.TrimEnd('/') + "/" + url.TrimStart('/'));
            } else {
                return new Uri(url);
            }
        }
    }
}
