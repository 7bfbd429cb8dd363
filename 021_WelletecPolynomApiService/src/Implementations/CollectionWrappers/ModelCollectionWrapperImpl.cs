namespace Welletec.Polynom.Api.Service.Implementations.CollectionWrappers;

using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

/// <summary>
/// A half-open range: Begin is included, the end is not, so (3, 7) has Size 4.
/// </summary>
internal struct ItemsRange
{
    public int Begin;
    public int Size { get; }

    public ItemsRange(int begin, int end)
    {
        Begin = begin;
        Size = end - begin;
    }
}

/// <summary>
/// Wraps a model collection; every read first calls Invalidate, so a derived collection is
/// recalculated before it is read.
/// </summary>
// The items of the in-process API's collections are API objects, identificable at run time only.
internal class ModelCollectionWrapperImpl<T> : CollectionWrapperImpl where T : class
{
    private readonly IModelCollection<T> _modelCollection;

    public ModelCollectionWrapperImpl(IModelCollection<T> modelCollection)
    {
        _modelCollection = modelCollection;
    }

    public override int Count
    {
        get
        {
            // Recalculating first keeps Count consistent with what GetRange and enumeration return
            // afterwards.
            Invalidate();
            return _modelCollection.Count;
        }
    }

    public override bool Contains(CoreObjectIdentifier objectId)
    {
        Invalidate();
        return _modelCollection.OfType<IIdentificable>().Any(o => CoreObjectIdentifier.Create(o).Equals(objectId));
    }

    public override bool Any()
    {
        Invalidate();
        return _modelCollection.Any();
    }

    public override IReadOnlyList<object> GetRange(int index, int count)
    {
        Invalidate();
        // Range checks are left to the model collection's GetRange.
        return _modelCollection.GetRange(index, count).OfType<object>().ToList();
    }

    /// <summary>
    /// An in-process API collection holds the wrapper collection; its recalculation and change
    /// events are the wrapper collection's.
    /// </summary>
    private object Source => (_modelCollection as Welletec.Polynom.Wrapper.FullMdm.Interfaces.IWrapperHolder)?.Wrapper ?? _modelCollection;

    public override void Invalidate()
    {
        // Only derived collections need recalculation; stored collections are already current.
        if (Source is IDerivedModelCollection<object> derivedModelCollection)
            derivedModelCollection.Calculate();
    }

    /// <summary>
    /// Subscriptions go straight to the model collection, so subscribers hear its own change
    /// events.
    /// </summary>
    public override void Subscribe(ISubscriber subscriber, SubscriptionInfo subscriptionInfo)
    {
        subscriber.SubscribeTo(Source as IPublisher ?? _modelCollection, subscriptionInfo);
    }

    public override void Unsubscribe(ISubscriber subscriber, SubscriptionInfo subscriptionInfo)
    {
        _modelCollection.SubscriptionsManager.RemoveSubscription(subscriber, Source as IPublisher ?? _modelCollection, subscriptionInfo);
    }

    public override IEnumerator<IIdentificable> GetEnumerator()
    {
        Invalidate();
        return _modelCollection.OfType<IIdentificable>().GetEnumerator();
    }
}
