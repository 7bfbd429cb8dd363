using System.Collections.Generic;

namespace Welletec.Polynom.Common.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Wraps one item in a sequence.
        /// </summary>
        public static IEnumerable<T> Yield<T>(this T item)
        {
            yield return item;
        }
    }
}
