/*
 * Adapts a plain IList<T> to the wrapper base by reading the list directly. Count, Any and
 * GetRange include every element, but Contains and enumeration see only elements that implement
 * IIdentificable. Invalidate, Subscribe and Unsubscribe do nothing, so this wrapper never
 * recalculates and registers no subscription.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.CollectionWrappers;

internal class GenericCollectionWrapperImpl<T> : CollectionWrapperImpl where T : class
{
    private readonly IList<T> _list;

    public GenericCollectionWrapperImpl(IList<T> list)
    {
        _list = list;
    }

    public override int Count => _list.Count;

    public override bool Contains(CoreObjectIdentifier objectId)
    {
        // Linear scan that builds a CoreObjectIdentifier for each identificable element and stops
        // at the first equal one; elements of other types can never match.
        return _list.OfType<IIdentificable>().Any(t => CoreObjectIdentifier.Create(t).Equals(objectId));
    }

    public override bool Any()
    {
        return _list.Count > 0;
    }

    public override IReadOnlyList<object> GetRange(int index, int count)
    {
        // No bounds check: for a list of 5, GetRange(3, 2) returns elements 3 and 4, while
        // GetRange(4, 2) reaches index 5 and the list indexer throws; a count of 0 returns an
        // empty array.
        var range = new object[count];
        for (int i = 0; i < count; i++)
        {
            range[i] = _list[index + i];
        }
        return range;
    }

    public override void Invalidate()
    {
    }

    public override void Subscribe(ISubscriber subscriber, SubscriptionInfo subscriptionInfo)
    {
    }

    public override void Unsubscribe(ISubscriber subscriber, SubscriptionInfo subscriptionInfo)
    {
    }

    public override IEnumerator<IIdentificable> GetEnumerator()
    {
        // ToList copies the elements first, so the list can change while the caller is still
        // enumerating the copy.
        return _list.ToList().OfType<IIdentificable>().GetEnumerator();
    }
}
