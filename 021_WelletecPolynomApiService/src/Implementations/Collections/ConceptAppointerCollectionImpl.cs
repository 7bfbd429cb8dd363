/*
 * Passes a model collection of IConceptAppointer items, with its owner and identifier, straight to
 * CollectionImpl. All reading, subscribing and event translation is inherited, and the constructor
 * only constrains the element type.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Collections
{
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Engine.Common.Identificable;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
	internal class ConceptAppointerCollectionImpl : CollectionImpl
	{
		public ConceptAppointerCollectionImpl(ObjectManager objectManager, IModelRegistry registry, IObjectImpl ownerImpl, IModelCollection<IConceptAppointer> collection, ApiObjectIdentifier collectionIdentifier)
			: base(objectManager, registry, ownerImpl, collection, collectionIdentifier)
		{
		}
	}
}
