/*
 * Wraps a model collection of viewpoint table definitions as an API collection owned by ownerImpl,
 * passing every argument unchanged to CollectionImpl and adding no behavior.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Collections;

using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories;

internal class ViewpointTableDefinitionCollectionImpl(ObjectManager objectManager, IModelRegistry registry, IObjectImpl ownerImpl, IModelCollection<IViewpointTableDefinition> collection, ApiObjectIdentifier collectionId)
    : CollectionImpl(objectManager, registry, ownerImpl, collection, collectionId)
{
}
