/*
 * Passes a model collection of IContractPropertySource items, the element type
 * ContractPropertySourceCollectionImpl also accepts, to CollectionImpl with owner and identifier.
 * All behaviour is inherited unchanged from the base class.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Collections
{
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Engine.Common.Identificable;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
	internal class CoreContractPropertySourceCollectionImpl : CollectionImpl
	{
		public CoreContractPropertySourceCollectionImpl(
			ObjectManager objectManager,
			IModelRegistry registry,
			IObjectImpl ownerImpl,
			IModelCollection<IContractPropertySource> collection,
			ApiObjectIdentifier collectionId)
			: base(objectManager, registry, ownerImpl, collection, collectionId)
		{
		}
	}
}
