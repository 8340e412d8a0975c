using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace GalleTec.Utility.Core.Collections
{
    /// <summary>Computes the value of a key once, on first request, and keeps it until Clear.
    /// Enumerating yields the values computed so far.</summary>
    public class LazyCache<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        private readonly Func<TKey, TValue> factory;
        private readonly ConcurrentDictionary<TKey, Lazy<TValue>> values = new ConcurrentDictionary<TKey, Lazy<TValue>>();

        public LazyCache(Func<TKey, TValue> factory)
        {
            this.factory = factory ?? throw new ArgumentNullException(nameof(factory));
        }

        public TValue this[TKey key] => values.GetOrAdd(key, k => new Lazy<TValue>(() => factory(k))).Value;

        public void Clear() => values.Clear();

        /// <summary>Clears the cache; with <paramref name="dispose"/> the computed values that are
        /// disposable are disposed.</summary>
        public void Clear(bool dispose)
        {
            var removed = this.ToList();
            values.Clear();
            if (dispose)
            {
                foreach (var value in removed.Select(v => v.Value).OfType<IDisposable>())
                {
                    value.Dispose();
                }
            }
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() =>
            values.Where(v => v.Value.IsValueCreated)
                  .Select(v => new KeyValuePair<TKey, TValue>(v.Key, v.Value.Value))
                  .GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
