/*
 * Forwards a model collection of IProperty items, with its owner and identifier, directly to
 * CollectionImpl. It adds nothing, so counting, range reads and change events all come from the
 * base class.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Collections
{
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Engine.Common.Identificable;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
	internal class CorePropertyCollectionImpl : CollectionImpl
	{
		public CorePropertyCollectionImpl(
			ObjectManager objectManager,
			IModelRegistry registry,
			IObjectImpl ownerImpl,
			IModelCollection<IProperty> collection,
			ApiObjectIdentifier collectionId)
			: base(objectManager, registry, ownerImpl, collection, collectionId)
		{
		}
	}
}
