/*
 * Forwards a model collection of IComparingCondition items, with a required owner and an
 * identifier, directly to CollectionImpl. It adds no behaviour of its own, so wrapping, counting,
 * range reads and change events all come from the base class.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Collections
{
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Engine.Common.Identificable;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
	internal class ComparingConditionCollectionImpl : CollectionImpl
	{
		public ComparingConditionCollectionImpl(
			ObjectManager objectManager,
			IModelRegistry registry,
			IObjectImpl ownerImpl,
			IModelCollection<IComparingCondition> collection,
			ApiObjectIdentifier collectionId)
			: base(objectManager, registry, ownerImpl, collection, collectionId)
		{
		}
	}
}
