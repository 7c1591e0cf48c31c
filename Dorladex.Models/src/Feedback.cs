using System;
using Dorladex.Models.Resources;

namespace Dorladex.Models {
    public static class Feedback {
        /// <summary>
        /// Determines whether the specified feedback is valid.
        /// </summary>
        /// <param name="value">The value to be evaluated.</param>
        /// <param name="message">Out parameter that returns the reason why this is invalid, or null if it is valid.</param>
        /// <returns>True if it is valid; otherwise, false.</returns>
        public static bool IsValid(string value, out string message) {
            // Null is treated as empty; text made only of whitespace counts as empty and is
            // rejected.
            value = value ?? String.Empty;
            value = value.Trim();
            if (value.Length == 0) {
                message = Strings.FeedbackEmpty;
                return false;
            }

            message = null;
            return true;
        }
    }
}
