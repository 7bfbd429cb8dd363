/*
 * Exposes a table's rows, taken as a plain list, as an API collection. SetRows replaces the
 * backing list through the base class. Incoming TableEvent instances are turned into a collection
 * Reset before the base handles them, so any table-level change reaches the API as a change to the
 * whole row set.
 */
using Welletec.Polynom.Api.Events;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable;
using System.Collections.Generic;
using System.Collections.Specialized;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;

namespace Welletec.Polynom.Api.Service.Implementations.Collections;

internal class TableRowsCollectionImpl(ObjectManager objectManager, IModelRegistry registry, IObjectImpl ownerImpl, IList<ITableRow> collection, ApiObjectIdentifier collectionIdentifier)
    : CollectionImpl(objectManager, registry, ownerImpl, collection, collectionIdentifier)
{
    public void SetRows(IList<ITableRow> collection)
    {
        SetCollection(collection);
    }

    protected override void OnEventProcessing(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event anEvent)
    {
        // A Reset carries no per-item details, so consumers have to re-read the rows. Events other
        // than TableEvent pass through unchanged.
        if (anEvent is TableEvent)
        {
            anEvent = new CollectionChangedEvent(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        base.OnEventProcessing(publisher, subscriber, info, anEvent);
    }
}
