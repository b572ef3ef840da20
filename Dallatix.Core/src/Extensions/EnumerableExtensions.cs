/*
 * Provides two generic sequence helpers: one joins items that can serialize themselves into a JSON
 * array string, and one lazily removes items whose key was already seen.
 */
using CommonLibrary;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Dallatix.Core.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Produces "[" + each item's own JSON joined by commas + "]"; an empty sequence gives "[]"
        /// and the comma goes before every item except the first.
        /// </summary>
        public static string ToJson<T>(this IEnumerable<T> collection) where T : IJsonSerializable
        {
            bool first = true;
            var builder = new StringBuilder();

            builder.Append("[");
            foreach (var item in collection)
            {
                var i = (IJsonSerializable)item;

                if (first)
                    first = false;
                else
                    builder.Append(",");


                builder.Append(i.ToJson());
            }
            builder.Append("]");

            return builder.ToString();
        }

        /// <summary>
        /// Yields the first element for each key, in source order.
        /// </summary>
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            HashSet<TKey> knownKeys = new HashSet<TKey>();
            foreach (TSource element in source)
            {
                // HashSet.Add returns false for a key already present (default equality comparer),
                // so later elements with that key are skipped.
                if (knownKeys.Add(keySelector(element)))
                {
                    yield return element;
                }
            }
        }
    }
}
