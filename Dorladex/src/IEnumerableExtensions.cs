/*
 * Interleaves two sequences element by element into an eagerly built list, keeping the longer
 * one's tail once the shorter runs out, and finds the zero-based position of the first element
 * matching a predicate.
 */
using System;
using System.Collections.Generic;

namespace Dorladex
{
    public static class IEnumerableExtensions
    {
        public static IEnumerable<T> Zip<T>(this IEnumerable<T> e1, IEnumerable<T> e2)
        {
            var result = new List<T>();
            var enumerator1 = e1.GetEnumerator();
            var enumerator2 = e2.GetEnumerator();
            // Runs until both enumerators are exhausted, so [1,2,3] with [9] yields 1,9,2,3.
            while (enumerator1 != null || enumerator2 != null)
            {
                if (enumerator1 != null && enumerator1.MoveNext())
                {
                    result.Add(enumerator1.Current);
                }
                else
                {
                    // Nulling marks this side as finished, so MoveNext is not called on it again.
                    enumerator1 = null;
                }
                if (enumerator2 != null && enumerator2.MoveNext())
                {
                    result.Add(enumerator2.Current);
                }
                else
                {
                    enumerator2 = null;
                }
            }
            return result;
        }

        public static int IndexOf<T>(this IEnumerable<T> enumerable, Predicate<T> predicate)
        {
            int index = 0;
            foreach (var elem in enumerable)
            {
                if (predicate(elem))
                {
                    return index;
                }
                index++;
            }
            // Returned when nothing matches, including an empty sequence.
            return -1;
        }
    }
}
