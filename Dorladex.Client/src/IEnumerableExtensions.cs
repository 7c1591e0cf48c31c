namespace Dorladex
{
    using System;
    using System.Collections.Generic;
    
    /// <summary>
    /// Provides extension methods for IEnumerable.
    /// </summary>
    internal static class IEnumerableExtensions
    {
        /// <summary>
        /// Constructs a dictionaries from the items in an IEnumerable while
        /// supporting duplicate keys.
        /// </summary>
        /// <typeparam name="TKey">
        /// The type of the key.
        /// </typeparam>
        /// <typeparam name="TValue">
        /// The type of the value.
        /// </typeparam>
        /// <typeparam name="TItem">
        /// The type of the items in the list.
        /// </typeparam>
        /// <param name="items">
        /// The list of items to use to construct the dictionary.
        /// </param>
        /// <param name="keySelector">
        /// The function to use to select the key.
        /// </param>
        /// <param name="valueSelector">
        /// The function to use to select the value.
        /// </param>
        /// <returns>
        /// The constructed and populated dictionary.
        /// </returns>
        public static Dictionary<TKey, TValue> ToDictionaryWithDuplicateKeys<TKey, TValue, TItem>(this IEnumerable<TItem> items, Func<TItem, TKey> keySelector, Func<TItem, TValue> valueSelector)
        {
            // A later item with a key seen before overwrites the earlier value; no exception is
            // thrown. For example, pairs (a,1),(a,2) give a→2. A null key still throws from the
            // dictionary.
            Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();
            foreach (var item in items)
            {
                TKey key = keySelector(item);
                TValue value = valueSelector(item);
    
                dictionary[key] = value;
            }
    
            return dictionary;
        }
    }
}
