/*
 * Passes a model collection of IElementFactoryTable items, with its owner and identifier, to
 * CollectionImpl unchanged. This type only fixes the element type, and subscription, reads and
 * event translation are inherited.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Collections
{
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Engine.Common.Identificable;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories;
	internal class ElementFactoryTableCollectionImpl : CollectionImpl
	{
		public ElementFactoryTableCollectionImpl(
			ObjectManager objectManager,
			IModelRegistry registry,
			IObjectImpl ownerImpl,
			IModelCollection<IElementFactoryTable> collection,
			ApiObjectIdentifier collectionId)
			: base(objectManager, registry, ownerImpl, collection, collectionId)
		{
		}
	}
}
