/*
 * Passes a model collection of IContract items, with its owner and identifier, unchanged to
 * CollectionImpl. All collection reads, subscription and change events are inherited, and only the
 * element type is fixed.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Collections
{
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Engine.Common.Identificable;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
	internal class ContractCollectionImpl : CollectionImpl
	{
		public ContractCollectionImpl(
			ObjectManager objectManager,
			IModelRegistry registry,
			IObjectImpl ownerImpl,
			IModelCollection<IContract> collection,
			ApiObjectIdentifier collectionIdentifier)
			: base(objectManager, registry, ownerImpl, collection, collectionIdentifier)
		{
		}
	}
}
