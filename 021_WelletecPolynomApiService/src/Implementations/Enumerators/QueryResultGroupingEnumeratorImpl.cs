/*
 * Works like QueryResultEnumeratorImpl, but over groupings: GetItemData turns each group into a
 * key and value pair. The key goes through ObjectManager.GetData, and the value is the first batch
 * from a nested QueryResultEnumeratorImpl over the group's elements. Reset, DisposeEnum and an
 * always-true CanExpandBuffer behave the same way as in the ungrouped enumerator.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.DataContract.Objects;

namespace Welletec.Polynom.Api.Service.Implementations.Enumerators;

internal class QueryResultGroupingEnumeratorImpl : DirectEnumeratorImpl
{
    private IEnumerable<object> _enumerable;

    private IEnumerator<object> _enumerator;

    public override int MaxBufferSize { get; }

    public QueryResultGroupingEnumeratorImpl(ObjectManager objectManager, IEnumerable<IGrouping<object, object>> enumerable, int maxBufferSize = 256) : base(objectManager, new ApiObjectIdentifier(ObjectType.QueryResultGroupingEnumerator, objectManager.PropertiesModelRegistry.CommonModelRegistry.ObjectIdGenerator.GetNextObjectId((int)ObjectType.QueryResultGroupingEnumerator)))
    {
        // A sequence of IGrouping<object, object> is stored as IEnumerable<object> through
        // interface covariance, which is why GetItemData casts it back.
        _enumerable = enumerable;
        MaxBufferSize = maxBufferSize;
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

    public override object GetItemData(object obj)
    {
        // Every item is assumed to be a grouping; any other object makes this cast throw
        // InvalidCastException.
        var gr = (IGrouping<object, object>)obj;
        // The nested enumerator uses DefaultMaxBufferSize and is not kept, so the value holds only
        // what its single MoveNext returns.
        return new KeyValuePair<object, object>(ObjectManager.GetData(gr.Key), new QueryResultEnumeratorImpl(ObjectManager, gr, DefaultMaxBufferSize).MoveNext());
    }
}
