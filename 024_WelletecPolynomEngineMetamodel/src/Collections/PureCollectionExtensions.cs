/*
 * Adds index-aware helpers over PureCollection: insertion that treats a negative index as append,
 * and removal that reports where the element was.
 */
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Collections;

internal static class PureCollectionExtensions
{
    public static void AddElement<T>(this PureCollection<T> collection, T element, int index)
    {
        if (index < 0)
            collection.Add(element);
        else
            collection.Insert(index, element);
    }

    public static int RemoveElement<T>(this PureCollection<T> collection, T element)
    {
        // Only the first matching position is removed; -1 means nothing changed.
        var index = collection.IndexOf(element);

        if (index < 0)
            return -1;

        collection.RemoveAt(index);
        return index;
    }
}
