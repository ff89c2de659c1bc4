using System.Collections.Generic;
using System.Linq;

namespace ValnoRo.Core.Common.Extensions
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// A new list with the same items, so adding to it leaves the source unchanged. Null gives
        /// null.
        /// </summary>
        public static List<T> Clone<T>(this List<T> source)
        {
            return source == null ? null : new List<T>(source);
        }

        /// <summary>
        /// True when both hold the same items the same number of times, in any order. Null on
        /// either side gives false.
        /// </summary>
        public static bool UnorderedEqual<T>(this IEnumerable<T> first, IEnumerable<T> second)
        {
            if (first == null || second == null)
            {
                return false;
            }

            var firstList = first.ToList();
            var secondList = second.ToList();

            if (firstList.Count != secondList.Count)
            {
                return false;
            }

            var counts = new Dictionary<T, int>();
            var nullCount = 0;

            foreach (var item in firstList)
            {
                if (item == null)
                {
                    nullCount++;
                    continue;
                }

                counts.TryGetValue(item, out var count);
                counts[item] = count + 1;
            }

            foreach (var item in secondList)
            {
                if (item == null)
                {
                    if (--nullCount < 0)
                    {
                        return false;
                    }

                    continue;
                }

                if (!counts.TryGetValue(item, out var count) || count == 0)
                {
                    return false;
                }

                counts[item] = count - 1;
            }

            return true;
        }
    }
}
