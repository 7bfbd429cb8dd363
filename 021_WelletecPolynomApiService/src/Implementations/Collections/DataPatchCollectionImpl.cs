/*
 * Hands a model collection of IDataPatch items, with its owner and identifier, unchanged to
 * CollectionImpl. This type only fixes the element type, and wrapping and event translation are
 * inherited.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Collections
{
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Engine.Common.Identificable;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Storage.Extensions.Model;
	internal class DataPatchCollectionImpl : CollectionImpl
	{
		public DataPatchCollectionImpl(
			ObjectManager objectManager,
			IModelRegistry registry,
			IObjectImpl ownerImpl,
			IModelCollection<IDataPatch> collection,
			ApiObjectIdentifier collectionIdentifier)
			: base(objectManager, registry, ownerImpl, collection, collectionIdentifier)
		{
		}
	}
}
