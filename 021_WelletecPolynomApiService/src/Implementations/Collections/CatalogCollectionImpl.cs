/*
 * Exposes a model collection of ICatalog items through CollectionImpl, with the object manager,
 * registry, owner and collection identifier passed straight to the base class and nothing added.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Collections;

using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

internal class CatalogCollectionImpl : CollectionImpl
{
    public CatalogCollectionImpl(ObjectManager objectManager, IModelRegistry registry, IObjectImpl ownerImpl, IModelCollection<ICatalog> collection, ApiObjectIdentifier collectionIdentifier) : base(objectManager, registry, ownerImpl, collection, collectionIdentifier)
    {
    }
}
