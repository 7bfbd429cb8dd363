/*
 * Forwards a model collection of ICustomCondition items, with its owner and identifier, to
 * CollectionImpl without adding behaviour. The base class wraps the source and turns its changes
 * into API events.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;

namespace Welletec.Polynom.Api.Service.Implementations.Collections
{
	internal class ConditionCollectionImpl : CollectionImpl
	{
		public ConditionCollectionImpl(
			ObjectManager objectManager,
			IModelRegistry registry,
			IObjectImpl ownerImpl,
			IModelCollection<ICustomCondition> collection,
			ApiObjectIdentifier collectionIdentifier)
			: base(objectManager, registry, ownerImpl, collection, collectionIdentifier)
		{
		}
	}
}
