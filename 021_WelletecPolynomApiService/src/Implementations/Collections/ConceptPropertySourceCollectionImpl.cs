/*
 * Hands a model collection of IConceptPropertySource items, with its owner and identifier, to
 * CollectionImpl unchanged. This type only narrows the accepted element type, and all collection
 * behaviour is inherited from the base class.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Collections
{
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Engine.Common.Identificable;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
	internal class ConceptPropertySourceCollectionImpl : CollectionImpl
	{
		public ConceptPropertySourceCollectionImpl(
			ObjectManager objectManager,
			IModelRegistry registry,
			IObjectImpl ownerImpl,
			IModelCollection<IConceptPropertySource> collection,
			ApiObjectIdentifier collectionIdentifier)
			: base(objectManager, registry, ownerImpl, collection, collectionIdentifier)
		{
		}
	}
}
