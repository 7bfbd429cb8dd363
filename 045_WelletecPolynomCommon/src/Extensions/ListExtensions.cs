/*
 * Finds the lower bound in a sorted list by binary search, using natural order or a given
 * comparer, and finds an item's position in a read-only collection by linear scan.
 */
using System.Collections.Generic;

namespace Welletec.Polynom.Common.Extensions;

public static class ListExtensions
{
    public static int FindFirstIndexGreaterThanOrEqualTo<T>(this IList<T> sortedList, T key)
        where T : System.IComparable<T>
    {
        var begin = 0;
        var end = sortedList.Count;

        // Items before begin are less than key and items from end on are not: [1,3,3,5] with key 3
        // narrows to index 1, and a key above every item returns Count.
        while (end > begin)
        {
            var index = (begin + end) / 2;

            if (sortedList[index].CompareTo(key) >= 0)
            {
                end = index;
            }
            else
            {
                begin = index + 1;
            }
        }

        return end;
    }

    public static int FindFirstIndexGreaterThanOrEqualTo<T>(this IList<T> sortedList, T key,
        IComparer<T> comparer)
    {
        var begin = 0;
        var end = sortedList.Count;

        while (end > begin)
        {
            var index = (begin + end) / 2;
            var el = sortedList[index];

            if (comparer.Compare(el, key) >= 0)
            {
                end = index;
            }
            else
            {
                begin = index + 1;
            }
        }

        return end;
    }

    public static int IndexOf<T>(this IReadOnlyCollection<T> collection, T value)
    {
        var index = 0;
        foreach (var item in collection)
        {
            // The index counts enumeration steps, so it follows enumeration order, and -1 means
            // not found.
            if (EqualityComparer<T>.Default.Equals(item, value))
                return index;
            index++;
        }

        return -1;
    }
}
