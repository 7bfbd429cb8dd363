namespace Welletec.Polynom.Api.Service.Implementations.Collections
{
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
	/// <summary>
	/// Typed entry point for owned-document link records. It only narrows the collection to
	/// IModelCollection&lt;IOwnedDocument&gt; and adds no behaviour.
	/// </summary>
	internal class OwnedDocumentCollectionImpl : CollectionImpl
	{
		public OwnedDocumentCollectionImpl(
			ObjectManager objectManager,
			IModelRegistry registry,
			IObjectImpl ownerImpl,
			IModelCollection<IOwnedDocument> collection,
			ApiObjectIdentifier collectionIdentifier)
			: base(objectManager, registry, ownerImpl, collection, collectionIdentifier)
		{
		}
	}
}
