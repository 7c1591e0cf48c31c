/*
 * Recognises JSON content types by their media type alone.
 */
using System;

namespace Dorladex.Http {
    internal static class HttpContentType {
        public const string Json = "application/json";

        /// <summary>
        /// Drops any parameters after ';' and compares case-insensitively, so "application/json;
        /// charset=utf-8" matches; null or empty gives false, and nothing is trimmed.
        /// </summary>
        public static bool IsJson(string contentType) {
            if (!String.IsNullOrEmpty(contentType)) {
                contentType = contentType.Split(';')[0];

                return String.Equals(HttpContentType.Json, contentType,
                                     StringComparison.OrdinalIgnoreCase);
            }

            return false;
        }
    }
}
