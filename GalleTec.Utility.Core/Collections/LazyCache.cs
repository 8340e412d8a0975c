using System;
using System.Collections.Concurrent;

namespace GalleTec.Utility.Core.Collections
{
    /// <summary>Computes the value of a key once, on first request, and keeps it until Clear.</summary>
    public class LazyCache<TKey, TValue>
    {
        private readonly Func<TKey, TValue> factory;
        private readonly ConcurrentDictionary<TKey, Lazy<TValue>> values = new ConcurrentDictionary<TKey, Lazy<TValue>>();

        public LazyCache(Func<TKey, TValue> factory)
        {
            this.factory = factory ?? throw new ArgumentNullException(nameof(factory));
        }

        public TValue this[TKey key] => values.GetOrAdd(key, k => new Lazy<TValue>(() => factory(k))).Value;

        public void Clear() => values.Clear();
    }
}
