/*
 * IndexOf for any sequence, returning the zero-based position of the first equal item, or -1 when
 * none matches.
 */
using System.Collections.Generic;

namespace EasyBackup.Helpers
{
    public static class CollectionExtensions
    {
        public static int IndexOf<T>(this IEnumerable<T> items, T value)
        {
            // Lists use their own IndexOf and equality; other sequences are walked with
            // EqualityComparer<T>.Default.
            if (items is IList<T> l)
                return l.IndexOf(value);

            return IndexOf(items, value, EqualityComparer<T>.Default);
        }

        public static int IndexOf<T>(this IEnumerable<T> items, T value, IEqualityComparer<T> comparer)
        {
            var found = 0;

            foreach (var item in items)
            {
                if (comparer.Equals(item, value))
                    return found;

                found++;
            }

            return -1;
        }
    }
}
