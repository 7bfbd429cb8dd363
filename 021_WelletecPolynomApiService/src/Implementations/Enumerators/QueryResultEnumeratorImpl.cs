/*
 * Exposes any object sequence as an API enumerator with its own QueryResultEnumerator identifier
 * and a settable maximum buffer size, 256 by default. The base DoMoveNext reads from one
 * enumerator kept between calls. Reset enumerates the sequence again, DisposeEnum releases it, and
 * CanExpandBuffer always returns true.
 */
using System.Collections;
using System.Collections.Generic;
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.DataContract.Objects;

namespace Welletec.Polynom.Api.Service.Implementations.Enumerators;

internal class QueryResultEnumeratorImpl : DirectEnumeratorImpl
{
    private IEnumerable<object> _enumerable;

    private IEnumerator<object> _enumerator;

    public override int MaxBufferSize { get; }

    /// <summary>
    /// Each instance gets the next id that the shared generator issues for this object type.
    /// </summary>
    public QueryResultEnumeratorImpl(ObjectManager objectManager, IEnumerable<object> enumerable, int maxBufferSize = 256) : base(objectManager, new ApiObjectIdentifier(ObjectType.QueryResultEnumerator, objectManager.PropertiesModelRegistry.CommonModelRegistry.ObjectIdGenerator.GetNextObjectId((int)ObjectType.QueryResultEnumerator)))
    {
        _enumerable = enumerable;
        MaxBufferSize = maxBufferSize;
        // The enumerator is created in the constructor, so the first MoveNext needs no setup.
        _enumerator = _enumerable.GetEnumerator();
    }

    public override bool CanExpandBuffer()
    {
        return true;
    }

    public override ApiDataCollection MoveNext()
    {
        return DoMoveNext(_enumerator);
    }

    public override void Reset()
    {
        this._enumerator = _enumerable.GetEnumerator();
    }

    public override void DisposeEnum()
    {
        this._enumerable = null;
        _enumerator?.Dispose();
        _enumerator = null;
    }
}
