namespace Welletec.Polynom.Api.Service.Implementations.Collections
{
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
	/// <summary>
	/// Typed entry point for a list of in-process objects sent by the client. It only narrows the collection to
	/// IEnumerable&lt;object&gt; and adds no behaviour.
	/// </summary>
	internal class ObjectCollectionImpl : CollectionImpl
	{
		public ObjectCollectionImpl(
			ObjectManager objectManager,
			IModelRegistry registry,
			IObjectImpl ownerImpl,
			IEnumerable<object> collection,
			ApiObjectIdentifier collectionIdentifier)
			: base(objectManager, registry, ownerImpl, collection, collectionIdentifier)
		{
		}
	}
}
