namespace Welletec.Polynom.Api.Service.Implementations.Collections
{
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
	/// <summary>
	/// Typed entry point for the multi-catalog groups an owner belongs to. It only narrows the collection to
	/// IModelCollection&lt;IMultiGroup&gt; and adds no behaviour.
	/// </summary>
	internal class MultiCatalogNodeCollectionImpl : CollectionImpl
	{
		public MultiCatalogNodeCollectionImpl(
			ObjectManager objectManager,
			IModelRegistry registry,
			IObjectImpl ownerImpl,
			IModelCollection<IMultiGroup> collection,
			ApiObjectIdentifier collectionIdentifier)
			: base(objectManager, registry, ownerImpl, collection, collectionIdentifier)
		{
		}
	}
}
