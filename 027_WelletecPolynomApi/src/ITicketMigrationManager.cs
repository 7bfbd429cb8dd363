namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Provides API tools to work with tickets
    /// </summary>
    public interface ITicketMigrationManager : IApiObject
    {
        /// <summary>
        /// Contains business process for all new tickets
        /// </summary>
        IBusinessProcessDefinition DefaultBusinessProcessDefinition { get; }
        /// <summary>
        /// Contains all stored approving stages
        /// </summary>
        IApiReadOnlyCollection<ITicketStructureItemContextStorage> AllStoredTicketStructureItemContexts { get; }
        /// <summary>
        /// Creates new business process instance
        /// </summary>
        /// <returns></returns>
        IBusinessProcess CreateBusinessProcess(IBusinessProcessDefinition businessProcessDefinition);
        /// <summary>
        /// Creates new lane instance
        /// </summary>
        /// <returns></returns>
        ILane CreateLane(ILaneDefinition laneDefinition, IBusinessProcess businessProcess);
        /// <summary>
        /// Creates new finish event instance
        /// </summary>
        /// <returns></returns>
        IFinishEvent CreateFinishEvent(IFinishEventDefinition finishEventDefinition, ILane lane);
        /// <summary>
        /// Creates new gateway instance
        /// </summary>
        /// <returns></returns>
        IGateway CreateGateway(IGatewayDefinition gatewayDefinition, ILane lane);
        /// <summary>
        /// Creates new sequence flow instance
        /// </summary>
        /// <returns></returns>
        ISequenceFlow CreateSequenceFlow(ISequenceFlowDefinition sequenceFlowDefinition, ILane lane);
        /// <summary>
        /// Creates new user task instance
        /// </summary>
        /// <returns></returns>
        IUserTask CreateUserTask(IUserTaskDefinition userTaskDefinition, ILane lane);
        /// <summary>
        /// Creates new ticket instance
        /// </summary>
        /// <returns></returns>
        ITicket CreateTicket(
            IBusinessProcess businessProcess,
            string structureItemLocation,
            DateTime dateOfCreation,
            IUser creator,
            Guid id,
            TicketStatus status,
            DateTime? dateOfStart = null,
            DateTime? dateOfCompletion = null
        );
        /// <summary>
        /// Returns business process instance from ticket
        /// </summary>
        /// <returns></returns>
        IBusinessProcess GetBusinessProcess(ITicket ticket);
        /// <summary>
        /// Creates new start event instance
        /// </summary>
        /// <returns></returns>
        IStartEvent CreateStartEvent(IStartEventDefinition startEventDefinition, ILane lane);
        /// <summary>
        /// Creates new instance of approve item
        /// </summary>
        /// <returns></returns>
        IBusinessProcessDisplayItemStored CreateBusinessProcessDisplayItemStored(IUserTask userTask, DateTime dateOfCompletion);
    }
}
