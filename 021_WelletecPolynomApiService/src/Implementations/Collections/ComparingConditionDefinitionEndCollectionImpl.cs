/*
 * Hands a model collection of IComparingConditionDefinitionEnd items, with its owner and
 * identifier, to CollectionImpl without change. The base class does all wrapping, subscription and
 * event translation, and this type only fixes the element type at construction.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Collections
{
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Engine.Common.Identificable;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
	internal class ComparingConditionDefinitionEndCollectionImpl : CollectionImpl
	{
		public ComparingConditionDefinitionEndCollectionImpl(
			ObjectManager objectManager,
			IModelRegistry registry,
			IObjectImpl ownerImpl,
			IModelCollection<IComparingConditionDefinitionEnd> collection,
			ApiObjectIdentifier collectionIdentifier)
			 : base(objectManager, registry, ownerImpl, collection, collectionIdentifier)
		{
		}
	}
}
