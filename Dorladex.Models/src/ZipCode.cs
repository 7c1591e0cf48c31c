using System.Text.RegularExpressions;
using Dorladex.Utilities;

namespace Dorladex.Models
{
    /// <summary>
    /// A US ZIP code: five digits, or ZIP+4 written with a dash, a space or nothing between.
    /// </summary>
    public sealed class ZipCode
    {
        private static readonly Regex ZipCodeRegex = RegexUtility.Create(@"^(\d{5})(?:[- ]?(\d{4}))?$");

        private readonly string code;
        private readonly string extension;

        private ZipCode(string code, string extension)
        {
            this.code = code;
            this.extension = extension;
        }

        public static bool TryParse(string value, out ZipCode zipCode)
        {
            zipCode = null;
            var match = ZipCodeRegex.Match(value.TrimSafe());
            if (!match.Success)
            {
                return false;
            }
            zipCode = new ZipCode(match.Groups[1].Value, match.Groups[2].Success ? match.Groups[2].Value : null);
            return true;
        }

        /// <summary>
        /// 12345, or 12345-6789 when the four-digit extension was given.
        /// </summary>
        public override string ToString()
        {
            return extension == null ? code : code + "-" + extension;
        }
    }
}
