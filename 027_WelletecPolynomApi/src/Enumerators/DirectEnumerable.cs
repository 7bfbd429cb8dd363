/*
 * Adapts a delegate into an IEnumerable: each GetEnumerator call, generic or not, invokes the
 * delegate anew to obtain the enumerator.
 */
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Api.Enumerators;

internal class DirectEnumerable<T> : IEnumerable<T>
{
    private readonly Func<IEnumerator<T>> _getEnumerator;

    internal DirectEnumerable(Func<IEnumerator<T>> getEnumerator)
    {
        _getEnumerator = getEnumerator;
    }

    public IEnumerator<T> GetEnumerator()
    {
        return _getEnumerator();
    }

    /// <summary>
    /// Routes through the generic method so both paths use the same delegate.
    /// </summary>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
