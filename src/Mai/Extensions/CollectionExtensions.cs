using System;
using System.Collections.Generic;

namespace Mai.Extensions
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// The items joined into one string with separator between them.
        /// </summary>
        public static string Join(this IEnumerable<string> items, string separator)
        {
            return string.Join(separator, items);
        }

        /// <summary>
        /// The items for which predicate is true, in order.
        /// </summary>
        public static List<T> Filter<T>(this IEnumerable<T> items, Func<T, bool> predicate)
        {
            var result = new List<T>();
            foreach (var item in items)
            {
                if (predicate(item))
                {
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// A new array with selector applied to each item.
        /// </summary>
        public static TResult[] Map<T, TResult>(this T[] items, Func<T, TResult> selector)
        {
            var result = new TResult[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                result[i] = selector(items[i]);
            }
            return result;
        }

        /// <summary>
        /// A new list with each item cast to TTo.
        /// </summary>
        public static List<TTo> Cast<TTo, TFrom>(this List<TFrom> items)
        {
            var result = new List<TTo>(items.Count);
            foreach (var item in items)
            {
                result.Add((TTo)(object)item);
            }
            return result;
        }

        /// <summary>
        /// Index of the first element equal to value, or -1.
        /// </summary>
        public static int IndexOf<T>(this T[] items, T value)
        {
            return Array.IndexOf(items, value);
        }
    }
}
