/*
 * Helpers shared across the models: list extensions that add, insert, remove, replace or search
 * elements in place, thin wrappers over Regex and reflection, a random pick from a sequence, and
 * array copiers. The list helpers change the collection they are given. ArrayUtility copies arrays
 * at two depths: Clone calls each element's own Clone, and ClonePrimitive copies only the element
 * values.
 */
namespace Dorladex
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using Dorladex.Models;

	public static class ICollectionExtensions
    {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }

        /// <summary>
        /// The index moves forward after each insert so the items keep their order; inserting [x,
        /// y] at 2 puts x at 2 and y at 3.
        /// </summary>
        public static void InsertRange<T>(this IList<T> collection, int index, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Insert(index, item);
                index++;
            }
        }

        /// <summary>
        /// Each RemoveAt shifts later elements down, so removing at the same index count times
        /// deletes the run from index to index+count-1.
        /// </summary>
        public static void RemoveRange<T>(this IList<T> collection, int index, int count)
        {
            for (var ii = 0; ii < count; ii++)
            {
                collection.RemoveAt(index);
            }
        }

        /// <summary>
        /// Walks backwards so a removal only shifts elements already visited, and every match is
        /// removed.
        /// </summary>
        public static void Remove<T>(this IList<T> collection, Predicate<T> predicate)
        {
            for (var ii = (collection.Count - 1); ii >= 0; ii--)
            {
                if (predicate(collection[ii]))
                {
                    collection.RemoveAt(ii);
                }
            }
        }

        public static bool Contains<T>(this IList<T> collection, Func<T, bool> predicate)
        {
            if (collection.Count == 0)
            {
                return false;
            }

            try
            {
                // First throws InvalidOperationException when nothing matches, and the catch below
                // turns that into false.
                collection.First(predicate);
                return true;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>
        /// Overwrites elements in place from index onward, so the list's length stays the same.
        /// </summary>
        public static void ReplaceRange<T>(this IList<T> collection, int index, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection[index] = item;
                index++;
            }
        }

        public static int Count(this System.Collections.IList list)
        {
            return list.Count;
        }
    }

    public static class RegexUtility
    {
        #region Public methods

        public static Regex Create(string pattern)
        {
            // Compiled makes construction slower and repeated matching faster.
            return new Regex(pattern, RegexOptions.Compiled);
        }

        public static Regex CreateCaseInsensitive(string pattern)
        {
            return new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Compiled);
        }

        public static bool IsMatch(string input, string regex)
        {
            return Regex.IsMatch(input, regex);
        }

        public static bool IsMatchCaseInsensitive(string input, string regex)
        {
            return Regex.IsMatch(input, regex, RegexOptions.IgnoreCase);
        }

        public static string Replace(string input, string regex, string replace)
        {
            return Regex.Replace(input, regex, replace);
        }

        public static string Replace(string input, string regex, string replace,
            RegexOptions options)
        {
            return Regex.Replace(input, regex, replace, options);
        }

        public static string Escape(string regex)
        {
            return Regex.Escape(regex);
        }

        #endregion Public methods
    }

    public static class TypeExtensions
    {
        public static TypeInfo GetTypeInfo(this Type type)
        {
            return IntrospectionExtensions.GetTypeInfo(type);
        }

        public static string GetName(this Type type)
        {
            return type.Name;
        }
    }

    public static class IEnumerableExtensions
    {
        /// <summary>
        /// Returns default(T) for an empty sequence. The sequence is enumerated twice, once to
        /// count and once to skip. With 3 items, Next(0, 3) gives 0, 1 or 2, and that many items
        /// are skipped.
        /// </summary>
        public static T RandomOrDefault<T>(this IEnumerable<T> enumerable)
        {
            var count = enumerable.Count();
            if (count > 0)
            {
                var rand = new System.Random();
                return enumerable.Skip(rand.Next(0, count)).FirstOrDefault();
            }

            return default(T);
        }
    }

    public static class ArrayUtility
    {
        /// <summary>
        /// Null gives null and an empty array gives a new empty array; otherwise each element makes
        /// its own copy.
        /// </summary>
        public static T[] Clone<T>(T[] array)
            where T : ICloneable<T>
        {
            if (array == null)
            {
                return null;
            }

            if (array.Length == 0)
            {
                return new T[0];
            }

            var result = new T[array.Length];
            for (var index = 0; index < array.Length; index++)
            {
                result[index] = array[index].Clone();
            }

            return result;
        }

        /// <summary>
        /// Array.Copy copies only the element values, so reference-type elements end up shared
        /// between the two arrays.
        /// </summary>
        public static T[] ClonePrimitive<T>(this T[] data)
        {
            if (data == null)
            {
                return null;
            }

            if (data.Length == 0)
            {
                return new T[0];
            }

            var copy = new T[data.Length];
            System.Array.Copy(data, copy, copy.Length);
            return copy;
        }
    }
}
