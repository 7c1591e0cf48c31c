using System;
using System.Collections.Generic;
using System.Linq;

namespace Dorladex.Models {
    /// <summary>
    /// Methods that help with string.
    /// </summary>
    public static class StringExtensions {
        private static readonly string[] Articles;

        static StringExtensions() {
            // Each entry ends with a space so that only a whole leading word is stripped;
            // "Theater" and "Another" are left as they are.
            Articles = new string[] { "A ", "An ", "The " };
        }

        /// <summary>
        /// Compares another string to the string while ignoring articles (a, an, and the).
        /// </summary>
        /// <param name="str">The first string to compare with.</param>
        /// <param name="other">The second string to compare with.</param>
        /// <returns>The integer value of the comparison (1, 0, or -1).</returns>
        public static int CompareToIgnoreArticle(this string str, string other) {
            str = RemoveArticle(str);
            other = RemoveArticle(other);

            // Culture-sensitive comparison of the stripped strings, so "The Bank" sorts among the
            // B entries; a null argument throws in RemoveArticle before this point.
            return str.CompareTo(other);
        }

        /// <summary>
        /// Removes the article from a string.
        /// </summary>
        /// <param name="str">The string to remove the article from.</param>
        /// <returns>This string, if the string was null; otherwise, returns the string with a leading article removed.</returns>
        /// <see cref="RemoveArticle"/>
        public static string IgnoreArticle(this string str) {
            // Unlike RemoveArticle, this tolerates null and passes it through instead of throwing.
            return str == null
                ? null
                : RemoveArticle(str);
        }

        /// <summary>
        /// Indicates whether the specified Char object occurs
        /// within this string.
        /// </summary>
        /// <param name="str">The string to compare with.</param>
        /// <param name="c">The character to search for.</param>
        /// <returns>true if the value parameter occurs within this string; otherwise, false.</returns>
        public static bool Contains(this string str, char c) {
            // Converts the char to a one-character string so the string overload of Contains does
            // the search.
            return str.Contains(c.ToString());
        }

        /// <summary>
        /// Determines whether any characters in this string pass the test in the specified function.
        /// </summary>
        /// <param name="str">The string to check.</param>
        /// <param name="predicate">A function to test each element for a condition.</param>
        /// <returns>true if the source sequence contains any elements that pass the test in the 
        /// specified predicate; otherwise, false.</returns>
        public static bool Any(this string str, Func<char, bool> predicate) {
            // Goes through the private AsEnumerable helper so LINQ's Any is called rather than
            // this extension again.
            return str.AsEnumerable().Any(predicate);
        }

        /// <summary>
        /// Projects each character of this string into a new form.
        /// </summary>
        /// <param name="str">The string to project.</param>
        /// <param name="selector">A transform function to apply to each character.</param>
        /// <returns>An System.Collections.Generic.IEnumerable&lt;T&gt; whose elements are the result of invoking the 
        /// transform function on each character of the source string.</returns>
        public static IEnumerable<T> Select<T>(this string str, Func<char, T> selector) {
            return str.AsEnumerable().Select(selector);
        }

        /// <summary>
        /// Determines whether the set of strings contains a specific value.
        /// </summary>
        /// <param name="s">The source array.</param>
        /// <param name="value">The value to search for.</param>
        /// <returns>true if the value parameter occurs within the source array; otherwise, false.</returns>
        public static bool Contains(this string[] s, string value) {
            // Uses default equality through Array.IndexOf, so the match is exact and
            // case-sensitive; a null array throws.
            return Array.IndexOf(s, value) >= 0;
        }

        /// <summary>
        /// Converts the value of this instance to its equivalent string representation.
        /// </summary>
        /// <param name="c">The character to represent as a string.</param>
        /// <returns>The string representation of this instance.</returns>
        public static string ToString(this char c) {
            return char.ToString(c);
        }

        /// <summary>
        /// Removes the article from a string.
        /// </summary>
        /// <param name="str">The string to remove the article from.</param>
        /// <returns>The string with a leading article removed.</returns>
        public static string RemoveArticle(this string str) {
            // Only the first matching article is removed, so "The A Team" becomes "A Team"; the
            // order of the entries is the priority.
            int length = Articles.Length;
            for (int i = 0; i < length; i++) {
                if (str.StartsWith(Articles[i], StringComparison.OrdinalIgnoreCase))
                    return str.Substring(Articles[i].Length);
            }
            return str;
        }

        /// <summary>
        /// Converts the first letter of the string to upper case.
        /// </summary>
        /// <param name="s">The string to casify.</param>
        /// <returns>The casified string.</returns>
        public static string ToUpperFirst(this string s) {
            // Null, empty and whitespace-only strings come back unchanged, which also guards the
            // s[0] index below.
            if (String.IsNullOrWhiteSpace(s))
                return s;

            char c = s[0];
            // A leading digit or symbol leaves the string unchanged; only the first character is
            // touched, so the rest keeps its case.
            if (Char.IsLetter(c))
                return Char.ToUpper(c).ToString() + s.Substring(1);

            return s;
        }

        /// <summary>
        /// Pluralizes the string.
        /// </summary>
        /// <param name="s">The string to pluralize.</param>
        /// <returns>The string pluralized.</returns>
        public static string ToPlural(this string s) {
            if (String.IsNullOrWhiteSpace(s))
                return s;

            // The ending is tested on the trimmed lower-case copy, but only the 'y' case returns
            // that copy; the other cases append to the original s.
            string lcs = s.Trim().ToLower();
            switch (lcs[lcs.Length - 1]) {
                case 'y':
                    // Example: "Company" gives "companies", lower-cased and with any trim applied,
                    // unlike the other branches.
                    return lcs.Substring(0, lcs.Length - 1) + "ies";

                case 's':
                case 'z':
                    // Example: "Fee" ends in 'e' and falls to default giving "Fees"; "Gas" gives
                    // "Gases"; "Axes" gives "Axess".
                    if (lcs[lcs.Length - 2] == 'e')
                        return s + "s";
                    return s + "es";

                default:
                    return s + "s";
            }
        }

        /// <summary>
        /// Serializes a string array using \0 (null) characters as delimiters.
        /// </summary>
        /// <param name="s">The string array to serialize.</param>
        /// <returns>A string containing the values of the elements of the array delimitted by null characters.</returns>
        public static string SimpleSerializeList(this string[] s) {
            // Null stays null and an empty array gives an empty string, so SimpleDeserializeList
            // can reproduce both.
            if (s == null)
                return null;
            if (s.Length == 0)
                return String.Empty;

            // Example: {"a","b"} gives "a\0b"; an element that itself contains '\0' will split
            // into extra elements when read back.
            return String.Join("\0", s);
        }

        /// <summary>
        /// Deserializes a string array that uses \0 (null) characters as delimiters.
        /// </summary>
        /// <param name="s">The string to deserialize.</param>
        /// <returns>The array of values, or null if the string was null.</returns>
        public static string[] SimpleDeserializeList(this string s) {
            if (s == null)
                return null;
            if (s.Length == 0)
                return new string[] { };

            // Example: "a\0b" gives {"a","b"}; a single "" element serialized earlier comes back
            // as an empty array, not as {""}.
            return s.Split('\0');
        }

        /// <summary>
        /// Determines whether a query string is a candidate for the current string.
        /// </summary>
        /// <param name="s">The current string (i.e. "address").</param>
        /// <param name="q">The query string (i.e. "add").</param>
        /// <returns>true if the query string is a candidate; otherwise, returns false.</returns>
        public static bool Matches(this string s, string q) {
            // Strip out all non-alphanumeric, non-whitespace characters
            s = RegexUtility.Replace(s, "[^a-zA-Z0-9\\s]", "");
            // Invariant lowering keeps matching the same under every device culture.
            s = s.ToLowerInvariant();

            q = RegexUtility.Replace(q, "[^a-zA-Z0-9\\s]", "");
            q = q.ToLowerInvariant();

            // Break up both strings at spaces
            string[] wordS = s.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Words are split only on ' '; tabs and newlines kept by the filter stay inside words.
            string[] wordQ = q.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            // For each word in the first array
            for (int i = 0; i < wordS.Length; i++) {
                // For each word in the second array
                for (int j = 0; j < wordQ.Length; j++) {
                    // Are they the same word
                    string ws = wordS[i];
                    string wq = wordQ[j];
                    // A longer stored word matches any substring of the query word, such as "add"
                    // within "address"; a query word of equal or greater length must match
                    // exactly. An empty query never matches.
                    if (ws.Length > wq.Length) {
                        if (ws.Contains(wq))
                            return true;
                    }
                    else
                        if (ws == wq)
                            return true;
                }
            }
            return false;
        }

        private static IEnumerable<char> AsEnumerable(this string str) {
            // A string is already IEnumerable<char>; this only changes the static type so LINQ
            // overloads are picked over the extensions in this class.
            return str;
        }
    }
}
