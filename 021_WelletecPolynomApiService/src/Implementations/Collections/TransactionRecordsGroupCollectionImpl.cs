/*
 * Wraps a model collection whose items are ITimedRecordsGroup, the same element type as
 * TimedRecordsGroupCollectionImpl, as an API collection, passing every argument unchanged to
 * CollectionImpl.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Collections;

using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;

internal class TransactionRecordsGroupCollectionImpl(ObjectManager objectManager, IModelRegistry registry, IObjectImpl ownerImpl, IModelCollection<ITimedRecordsGroup> collection, ApiObjectIdentifier collectionIdentifier)
    : CollectionImpl(objectManager, registry, ownerImpl, collection, collectionIdentifier)
{
}
