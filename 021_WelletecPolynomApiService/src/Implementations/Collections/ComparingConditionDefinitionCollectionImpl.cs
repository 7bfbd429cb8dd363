/*
 * Passes a model collection of IComparingConditionDefinition items, with its owner and identifier,
 * unchanged to CollectionImpl. Unlike the base constructor, it takes a non-nullable owner and
 * otherwise inherits all collection behaviour.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Collections
{
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Engine.Common.Identificable;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
	internal class ComparingConditionDefinitionCollectionImpl : CollectionImpl
	{
		public ComparingConditionDefinitionCollectionImpl(ObjectManager objectManager, IModelRegistry registry, IObjectImpl ownerImpl, IModelCollection<IComparingConditionDefinition> collection, ApiObjectIdentifier collectionIdentifier)
			: base(objectManager, registry, ownerImpl, collection, collectionIdentifier)
		{
		}
	}
}
