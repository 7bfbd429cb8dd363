/*
 * Wraps a model collection of viewpoints as an API collection owned by ownerImpl, passing every
 * argument unchanged to CollectionImpl and adding no behavior of its own.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Collections;

using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;

internal class ViewpointCollectionImpl(ObjectManager objectManager, IModelRegistry registry, IObjectImpl ownerImpl, IModelCollection<IViewpoint> collection, ApiObjectIdentifier collectionIdentifier)
    : CollectionImpl(objectManager, registry, ownerImpl, collection, collectionIdentifier)
{
}
