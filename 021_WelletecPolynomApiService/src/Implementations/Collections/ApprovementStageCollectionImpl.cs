/*
 * Publishes a model collection of IApprovementStage items, which come from the ticket context
 * model, through CollectionImpl; the class adds no members, and its constructor forwards the
 * owner, registry and collection identifier to the base.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Collections;

using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketContexts.StructureItemBasedBusinessProcess;

internal class ApprovementStageCollectionImpl : CollectionImpl
{
    public ApprovementStageCollectionImpl(ObjectManager objectManager, IModelRegistry registry, IObjectImpl ownerImpl, IModelCollection<IApprovementStage> collection, ApiObjectIdentifier collectionIdentifier) : base(objectManager, registry, ownerImpl, collection, collectionIdentifier)
    {
    }
}
