/*
 * Wraps one already-created enumerator as an IEnumerable, so every enumeration shares that
 * instance's position and state.
 */
using System.Collections.Generic;

namespace Welletec.Polynom.Api.Enumerators;

internal class PlainDirectEnumerable<T> : IEnumerable<T>
{
    private readonly IEnumerator<T> _getEnumerator;

    internal PlainDirectEnumerable(IEnumerator<T> getEnumerator)
    {
        _getEnumerator = getEnumerator;
    }

    public IEnumerator<T> GetEnumerator()
    {
        // Returns the stored instance itself; a foreach that disposes it also leaves it disposed
        // for later callers.
        return _getEnumerator;
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
