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
        /// Where the sync goes on after a full page of change times: the highest below the page's
        /// highest, so items sharing the highest across the page boundary come again (the server
        /// sends what changed after the given time). A page all of one time gives that time, past
        /// the rest of that time's items.
        /// </summary>
        public static long NextPageCursor(this IEnumerable<long> changeTimes)
        {
            var last = changeTimes.Max();
            return changeTimes.Where(x => x < last).DefaultIfEmpty(last).Max();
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
