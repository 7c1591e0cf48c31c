/*
 * Parses integers with the invariant culture, so results don't depend on the thread's culture.
 */
namespace Dorladex.Utilities
{
    using System.Globalization;

    public static class NumberUtility
    {

#region Public methods

        public static int ParseInvariant(this string value)
        {
            return int.Parse(value, CultureInfo.InvariantCulture);
        }

#endregion Public methods
    }
}
