/*
 * Adds a count, a positional indexer and a membership test to plain enumeration.
 */
using System.Collections.Generic;

namespace Welletec.Collections
{
    public interface IEnumeration<T>
        : IEnumerable<T>
    {
        int Count { get; }

        T this[int index] { get; }

        bool Contains(T item);
    }
}
