/*
 * Exposes a model collection of IAbleToBeRecent items through CollectionImpl, passing the object
 * manager, registry, owner and collection identifier to the base unchanged and adding nothing
 * else.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Collections;

using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Recent;

internal class AbleToBeRecentCollectionImpl : CollectionImpl
{
    public AbleToBeRecentCollectionImpl(ObjectManager objectManager, IModelRegistry registry, IObjectImpl ownerImpl, IModelCollection<IAbleToBeRecent> collection, ApiObjectIdentifier collectionIdentifier) : base(objectManager, registry, ownerImpl, collection, collectionIdentifier)
    {
    }
}
