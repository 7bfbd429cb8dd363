/*
 * Forwards a model collection of IConceptAppointer items, the same element type
 * ConceptAppointerCollectionImpl accepts, to CollectionImpl together with its owner and
 * identifier. It adds nothing beyond requiring a non-null owner parameter.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Collections
{
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Engine.Common.Identificable;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
	internal class ConAppGroupCollection : CollectionImpl
	{
		public ConAppGroupCollection(
			ObjectManager objectManager,
			IModelRegistry registry,
			IObjectImpl ownerImpl,
			IModelCollection<IConceptAppointer> collection,
			ApiObjectIdentifier collectionIdentifier)
			: base(objectManager, registry, ownerImpl, collection, collectionIdentifier)
		{
		}
	}
}
