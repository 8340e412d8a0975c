using System.Collections.Generic;
using System.Linq;

namespace GalleTec.Utility.Core.Linq
{
    public static class NullToEmptyExtensions
    {
        /// <summary>
        /// Lets callers enumerate a sequence that may be null without checking it first; a non-null
        /// source is returned as it is.
        /// </summary>
        public static IEnumerable<T> NullToEmpty<T>(this IEnumerable<T> source)
        {
            return source ?? Enumerable.Empty<T>();
        }
    }
}
