/*
 * Trims whitespace from a string, replacing null with an empty string first so the result is never
 * null.
 */
namespace Dorladex.Utilities
{
    public static class StringUtility
    {

#region Public methods

        public static string TrimSafe(this string value)
        {
            value = value ?? string.Empty;
            value = value.Trim();
            return value;
        }

#endregion Public methods
    }
}
