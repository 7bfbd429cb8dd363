/*
 * Groups a sequence into consecutive lists of at most splitSize items, keeping their order. For
 * example, 250 items with the default size give chunks of 100, 100 and 50, and an empty sequence
 * gives no chunks.
 */
using System.Collections.Generic;

namespace Welletec.Polynom.Api.Service.Repair.Common
{
    public static class CommonFunctions
    {
        public static List<IList<T>> SplitSequence<T>(IEnumerable<T> sequence, int splitSize = 100)
        {
            var chunks = new List<IList<T>>();
            List<T> chunk = null;

            foreach (var o in sequence)
            {
                if (chunk == null || chunk.Count >= splitSize)
                {
                    chunk = new List<T>(splitSize);
                    chunks.Add(chunk);
                }

                chunk.Add(o);
            }

            return chunks;
        }
    }
}
