/*
 * Splits a sequence lazily into consecutive chunks of at most size items.
 */
using System.Collections.Generic;
using System.Linq;

namespace ValnoRo.Core.Unit.Database.Extensions
{
    public static class LinqExtenstion
    {
        /// <summary>
        /// Full chunks are yielded as arrays of exactly size items, and the last partial chunk is
        /// trimmed with Take. Example: 5 items with size 2 → [a,b], [c,d], [e].
        /// </summary>
        public static IEnumerable<IEnumerable<TSource>> Batch<TSource>(this IEnumerable<TSource> source, int size)
        {
            TSource[] bucket = null;
            int count = 0;

            foreach (var item in source)
            {
                if (bucket == null)
                {
                    bucket = new TSource[size];
                }

                bucket[count++] = item;
                if (count == size)
                {
                    yield return bucket;

                    // The next chunk gets a new array, so a chunk already yielded is never
                    // overwritten.
                    bucket = null;
                    count = 0;
                }
            }

            if (bucket != null && count > 0)
            {
                yield return bucket.Take(count);
            }
        }
    }
}
