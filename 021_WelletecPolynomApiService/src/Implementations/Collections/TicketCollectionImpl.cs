/*
 * Exposes tickets as an API collection fed by a publisher rather than a model collection, passing
 * every argument unchanged to CollectionImpl.
 */
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Api.Service.Implementations.Collections;

internal class TicketCollectionImpl(ObjectManager objectManager, IModelRegistry registry, IObjectImpl ownerImpl, IPublisher publisher, ApiObjectIdentifier collectionIdentifier)
    : CollectionImpl(objectManager, registry, ownerImpl, publisher, collectionIdentifier)
{
}
