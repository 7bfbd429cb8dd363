/*
 * Gives migration code one object for building tickets, business processes and their parts. Most
 * methods pass their arguments straight to the registry's matching create method. CreateTicket
 * also binds the ticket's structure item to its business process context. The manager gets its own
 * type and object identifiers from the id generator. It also exposes a calculated collection of
 * stored structure item context storages.
 */
namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Welletec.Polynom.Common.Extensions;
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
    using Welletec.Polynom.Wrapper.Security.Extensions.Model;
    using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses;
    using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions;
    using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketContexts.StructureItemBasedBusinessProcess;

    /// <summary>
    /// Менеджер миграции основных сущностей - заявок и бизнес-процессов.
    /// Необходим только для миграции данных с предыдущей версии (v1).
    /// </summary>
    public class TicketMigrationManager : Publisher, ITicketMigrationManager
    {
        #region Fields.

        private readonly ITicketsModelRegistry _registry;
        private readonly IMembersFactory _membersFactory;

        private WeakReference<ICalculatedCollectionMember<ITicketStructureItemContextStorage>>? _allStoredTicketStructureItemContextsMember;
        #endregion

        #region Constructors.

        /// <summary>
        /// Initializes a new instance of the <see cref="TicketMigrationManager"/> class.
        /// </summary>
        /// <param name="registry">registry</param>
        /// <param name="subscriptionsManager">subscriptionsManager</param>
        /// <param name="objectIdGenerator">objectIdGenerator</param>
        public TicketMigrationManager(ITicketsModelRegistry registry, ISubscriptionsManager subscriptionsManager, IObjectIdGenerator objectIdGenerator)
            : base(subscriptionsManager)
        {
            _registry = registry;

            // The type and object ids are both taken from one generated identifier created under
            // the name TicketMigrationManager.
            var simpleIdentifier = objectIdGenerator.GenerateObjectId("TicketMigrationManager");
            this.TypeId = simpleIdentifier.TypeId;
            this.ObjectId = simpleIdentifier.Id;

            _membersFactory = _registry.MembersFactory;
        }
        #endregion

        #region Props.

        /// <inheritdoc/>
        public int ObjectId { get; }

        /// <inheritdoc/>
        public short TypeId { get; }
        #endregion

        #region Methods.

        /// <inheritdoc/>
        public IBusinessProcess CreateBusinessProcess(IBusinessProcessDefinition businessProcessDefinition)
        {
            return _registry.CreateBusinessProcess(businessProcessDefinition);
        }

        /// <inheritdoc/>
        public IBusinessProcessDefinition DefaultBusinessProcessDefinition
        {
            get => _registry.DefaultBusinessProcessDefinition;
        }

        /// <inheritdoc/>
        public ILane CreateLane(ILaneDefinition laneDefinition, IBusinessProcess businessProcess)
        {
            return _registry.CreateLane(laneDefinition, businessProcess);
        }

        /// <inheritdoc/>
        public IFinishEvent CreateFinishEvent(IFinishEventDefinition finishEventDefinition, ILane lane)
        {
            return _registry.CreateFinishEvent(finishEventDefinition, lane);
        }

        /// <inheritdoc/>
        public IGateway CreateGateway(IGatewayDefinition gatewayDefinition, ILane lane)
        {
            return _registry.CreateGateway(gatewayDefinition, lane);
        }

        /// <inheritdoc/>
        public ISequenceFlow CreateSequenceFlow(ISequenceFlowDefinition sequenceFlowDefinition, ILane lane)
        {
            return _registry.CreateSequenceFlow(sequenceFlowDefinition, lane);
        }

        /// <inheritdoc/>
        public IUserTask CreateUserTask(IUserTaskDefinition userTaskDefinition, ILane lane)
        {
            return _registry.CreateUserTask(userTaskDefinition, lane);
        }

        /// <inheritdoc/>
        public ITicket CreateTicket(IBusinessProcess businessProcess, string structureItemLocation, DateTime dateOfCreation, IUser creator, Guid id, TicketStatus status, DateTime? dateOfStart = null, DateTime? dateOfCompletion = null)
        {
            // The ticket is created first; the context is bound after it and the ticket is
            // returned unchanged.
            var ticket =  _registry.CreateTicket(businessProcess, structureItemLocation, dateOfCreation, creator, id, status, dateOfStart, dateOfCompletion);

            // The cast throws InvalidCastException when the business process context is not an
            // ITicketStructureItemContext.
            var ticketStructureItemContext = (ITicketStructureItemContext)businessProcess.Context;
            var structureItem = _registry.GetStructureItemBy(structureItemLocation);

            // The structure item found at structureItemLocation is set on the context.
            ticketStructureItemContext.SetStructureItem(structureItem, false, false);

            return ticket;
        }

        /// <inheritdoc/>
        public IBusinessProcess GetBusinessProcess(ITicket ticket)
        {
            // Reads the ticket's own business process; nothing is created here.
            return ticket.BusinessProcess;
        }

        /// <inheritdoc/>
        public IStartEvent CreateStartEvent(IStartEventDefinition startEventDefinition, ILane lane)
        {
            return _registry.CreateStartEvent(startEventDefinition, lane);
        }

        /// <inheritdoc/>
        public IModelCollection<ITicketStructureItemContextStorage> AllStoredTicketStructureItemContexts => _membersFactory.EnsureCalculatedCollectionMember(ref _allStoredTicketStructureItemContextsMember, this, CalculateAllStoredTicketStructureItemContexts, GetPublishersAllStoredTicketStructureItemContexts, nameof(AllStoredTicketStructureItemContexts)).Collection;

        /// <summary>
        /// Returns an empty list, so the calculated collection is given no publishers.
        /// </summary>
        private IList<IPublisher> GetPublishersAllStoredTicketStructureItemContexts()
        {
            return new List<IPublisher> { };
        }

        private IEnumerable<ITicketStructureItemContextStorage> CalculateAllStoredTicketStructureItemContexts()
        {
            // Only storages whose StoredStorage is set are kept.
            return _registry.GetTicketStructureItemContextStorage()
                .Where(x => x.StoredStorage != null);
        }

        /// <inheritdoc/>
        public IBusinessProcessDisplayItemStored CreateBusinessProcessDisplayItemStored(IUserTask userTask, DateTime dateOfCompletion)
        {
            return _registry.CreateBusinessProcessDisplayItemStored(userTask, dateOfCompletion);
        }
        #endregion
    }
}
