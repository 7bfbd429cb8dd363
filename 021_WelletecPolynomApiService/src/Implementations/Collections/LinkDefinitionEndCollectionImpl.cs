namespace Welletec.Polynom.Api.Service.Implementations.Collections
{
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
	/// <summary>
	/// Typed entry point for link definition ends. It only narrows the collection to
	/// IModelCollection&lt;ILinkDefinitionEnd&gt; and adds no behaviour.
	/// </summary>
	internal class LinkDefinitionEndCollectionImpl : CollectionImpl
	{
		public LinkDefinitionEndCollectionImpl(
			ObjectManager objectManager,
			IModelRegistry registry,
			IObjectImpl ownerImpl,
			IModelCollection<ILinkDefinitionEnd> collection,
			ApiObjectIdentifier collectionIdentifier)
			: base(objectManager, registry, ownerImpl, collection, collectionIdentifier)
		{
		}
	}
}
