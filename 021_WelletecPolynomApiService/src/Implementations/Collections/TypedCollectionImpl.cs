/*
 * Presents a CollectionImpl as a read-only collection of T. Enumeration keeps only items of type
 * T, while Count reports the inner count, so Count can exceed the number of items enumerated.
 */
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Api.Service.Implementations.Collections;

internal class TypedCollectionImpl<T>(CollectionImpl collectionImpl) : IReadOnlyCollection<T>
{
    private readonly CollectionImpl _collectionImpl = collectionImpl;

    public IEnumerator<T> GetEnumerator()
    {
        return _collectionImpl.OfType<T>().GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public int Count => _collectionImpl.InnerCount;
}
