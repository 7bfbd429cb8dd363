/*
 * Wraps a model collection of table property definition columns as an API collection owned by
 * ownerImpl, passing every argument unchanged to CollectionImpl and adding no behavior of its own.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Collections;

using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;

internal class TablePropertyDefinitionColumnCollectionImpl(ObjectManager objectManager, IModelRegistry registry, IObjectImpl ownerImpl, IModelCollection<ITablePropertyDefinitionColumn> collection, ApiObjectIdentifier collectionIdentifier)
    : CollectionImpl(objectManager, registry, ownerImpl, collection, collectionIdentifier)
{
}
