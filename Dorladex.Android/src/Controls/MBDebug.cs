/*
 * Debug-only assertion. Conditional("DEBUG") removes calls, and the evaluation of their arguments,
 * from other builds. A failed check logs a warning with the message, or an empty one, and calls
 * Debugger.Break.
 */
using System.Diagnostics;

namespace Dorladex.Controls
{
    internal static class MBDebug
    {
        [Conditional("DEBUG")]
        public static void Assert(bool condition, string? message = null)
        {
            if (!condition)
            {
                DorladexApplication.Current.Client.Logger.LogWarning(nameof(MBDebug), "Assertion failed: {0}", message ?? string.Empty);

                Debugger.Break();
            }
        }
    }
}
