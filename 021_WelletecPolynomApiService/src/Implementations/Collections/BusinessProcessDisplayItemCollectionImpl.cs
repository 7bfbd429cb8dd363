/*
 * Unlike the sibling collection classes, it passes an IPublisher rather than a typed model
 * collection to the CollectionImpl base, together with the owner and identifier; it adds no
 * members.
 */
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Api.Service.Implementations.Collections;

internal class BusinessProcessDisplayItemCollectionImpl : CollectionImpl
{
    public BusinessProcessDisplayItemCollectionImpl(ObjectManager objectManager, IModelRegistry registry, IObjectImpl ownerImpl, IPublisher publisher, ApiObjectIdentifier collectionIdentifier) : base(objectManager, registry, ownerImpl, publisher, collectionIdentifier)
    {
    }
}
