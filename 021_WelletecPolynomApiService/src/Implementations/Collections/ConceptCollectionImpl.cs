/*
 * Forwards a model collection of IConcept items, with owner and identifier, to CollectionImpl with
 * no added logic. Counting, ranges and change events come entirely from the base class.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Collections
{
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Engine.Common.Identificable;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
	internal class ConceptCollectionImpl : CollectionImpl
	{
		public ConceptCollectionImpl(
			ObjectManager objectManager,
			IModelRegistry registry,
			IObjectImpl ownerImpl,
			IModelCollection<IConcept> collection,
			ApiObjectIdentifier collectionIdentifier)
			: base(objectManager, registry, ownerImpl, collection, collectionIdentifier)
		{
		}
	}
}
