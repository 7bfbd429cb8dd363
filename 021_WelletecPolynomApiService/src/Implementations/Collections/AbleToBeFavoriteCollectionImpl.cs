/*
 * Binds a model collection of IAbleToBeFavorite items to the shared CollectionImpl behaviour,
 * under the given owner object and collection identifier; it declares no members of its own.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Collections;

using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites;

internal class AbleToBeFavoriteCollectionImpl : CollectionImpl
{
    public AbleToBeFavoriteCollectionImpl(ObjectManager objectManager, IModelRegistry registry, IObjectImpl ownerImpl, IModelCollection<IAbleToBeFavorite> collection, ApiObjectIdentifier collectionId) : base(objectManager, registry, ownerImpl, collection, collectionId)
    {
    }
}
