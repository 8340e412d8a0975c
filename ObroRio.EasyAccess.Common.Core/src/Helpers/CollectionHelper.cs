namespace ObroRio.EasyAccess.Common.Core.Helpers
{
    using System.Collections.Generic;
    using System.Linq;

    public static class CollectionHelper
    {
        /// <summary>
        /// Makes <paramref name="target"/> hold the items of <paramref name="source"/>: items it holds
        /// that the source lacks are removed, missing ones are added; items in both stay untouched.
        /// </summary>
        public static void Synchronize<T>(ICollection<T> target, IEnumerable<T> source)
        {
            List<T> items = source.ToList();
            foreach (T item in target.Where(t => !items.Contains(t)).ToList())
            {
                target.Remove(item);
            }

            foreach (T item in items.Where(i => !target.Contains(i)))
            {
                target.Add(item);
            }
        }
    }
}
