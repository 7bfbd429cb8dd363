/*
 * Hands a model collection of IElementFactoryTableRow items, with owner and identifier, directly
 * to CollectionImpl. It defines nothing beyond the constructor, so wrapping, counting, range reads
 * and API change events all come from the base class.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Collections
{
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Engine.Common.Identificable;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories;
	internal class ElementFactoryTableRowCollectionImpl : CollectionImpl
	{
		public ElementFactoryTableRowCollectionImpl(
			ObjectManager objectManager,
			IModelRegistry registry,
			IObjectImpl ownerImpl,
			IModelCollection<IElementFactoryTableRow> collection,
			ApiObjectIdentifier collectionId)
			: base(objectManager, registry, ownerImpl, collection, collectionId)
		{
		}
	}
}
