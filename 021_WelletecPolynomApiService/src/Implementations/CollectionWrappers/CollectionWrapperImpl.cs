/*
 * Abstract base that gives callers one shape for any collection of identificable items: a count,
 * membership by CoreObjectIdentifier, an emptiness check, positional range reads, an invalidation
 * hook and subscribe and unsubscribe hooks. Subclasses implement the typed enumerator, and the
 * untyped one forwards to it.
 */
using System.Collections;
using System.Collections.Generic;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.CollectionWrappers;

internal abstract class CollectionWrapperImpl : IEnumerable<IIdentificable>
{
    public abstract int Count { get; }

    public abstract bool Contains(CoreObjectIdentifier objectId);

    public abstract bool Any();

    public abstract IReadOnlyList<object> GetRange(int index, int count);

    public abstract void Invalidate();

    public abstract void Subscribe(ISubscriber subscriber, SubscriptionInfo subscriptionInfo);

    public abstract void Unsubscribe(ISubscriber subscriber, SubscriptionInfo subscriptionInfo);

    public abstract IEnumerator<IIdentificable> GetEnumerator();

    /// <summary>
    /// The non-generic enumerator returns the abstract generic one, so a subclass writes
    /// enumeration once and both foreach forms see the same items.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
