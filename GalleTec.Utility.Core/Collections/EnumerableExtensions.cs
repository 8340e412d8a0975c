using System;
using System.Collections.Generic;
using System.Linq;

namespace GalleTec.Utility.Core.Collections
{
    public static class EnumerableExtensions
    {
        /// <summary>Runs the action for each item, in order.</summary>
        public static void ForEach2<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }

        /// <summary>Runs the action for each item, in order.</summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            source.ForEach2(action);
        }

        /// <summary>The source itself when it is already a List, otherwise a new list of its items.</summary>
        public static List<T> CastToList<T>(this IEnumerable<T> source)
        {
            return source as List<T> ?? source.ToList();
        }

        /// <summary>Cuts the items into consecutive chunks of at most size items.</summary>
        public static IEnumerable<T[]> Split<T>(this IEnumerable<T> source, int size)
        {
            if (size <= 0) throw new ArgumentOutOfRangeException(nameof(size));
            var chunk = new List<T>(size);
            foreach (var item in source)
            {
                chunk.Add(item);
                if (chunk.Count == size)
                {
                    yield return chunk.ToArray();
                    chunk.Clear();
                }
            }
            if (chunk.Count > 0) yield return chunk.ToArray();
        }

        /// <summary>Cuts the items into consecutive lists of at most batchSize items.</summary>
        public static IEnumerable<IList<T>> GenerateBatches<T>(this IEnumerable<T> source, int batchSize)
        {
            return source.Split(batchSize).Select(chunk => (IList<T>)chunk.ToList());
        }

        /// <summary>A new list of the selector's result for each item.</summary>
        public static List<TResult> ToList<T, TResult>(this IEnumerable<T> source, Func<T, TResult> selector)
        {
            return source.Select(selector).ToList();
        }

        /// <summary>Keeps the first of each group of items that the comparison calls equal.</summary>
        public static IEnumerable<T> DistinctBy<T>(this IEnumerable<T> source, Func<T, T, bool> equals)
        {
            var kept = new List<T>();
            foreach (var item in source)
            {
                if (!kept.Any(k => equals(k, item)))
                {
                    kept.Add(item);
                    yield return item;
                }
            }
        }
    }

    public static class DictionaryExtensions
    {
        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            return dictionary.TryGetValue(key, out var value) ? value : default;
        }
    }
}
