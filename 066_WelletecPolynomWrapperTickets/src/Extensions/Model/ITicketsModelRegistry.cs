/*
 * Central registry for the tickets model. It links to the common and properties registries and to
 * factories, and it creates tickets, process definitions, live nodes, commands, lanes, messages
 * and logs. It also looks up users, structure items and objects by location, holds the ticket
 * concept and its property definitions, and converts between ticket enums and property values.
 * Every live node creator takes a definition and a live lane. Definitions and lanes must therefore
 * exist before the nodes built on them.
 */
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.DateTimeProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Enum;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.Commands;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Security;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketContexts.StructureItemBasedBusinessProcess;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketsLogs;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model;

/// <summary>
/// Combines a model registry, a builtin concept source and IDisposable, so whoever holds it
/// disposes it when done.
/// </summary>
public interface ITicketsModelRegistry : IModelRegistry, IBuiltinConceptsSource, IDisposable
{
    ICommonModelRegistry CommonModelRegistry { get; }
    IPropertiesModelRegistry PropertiesModelRegistry { get; }
    ITicketsModelFactory TicketsModelFactory { get; }
    ITicketsManager TicketsManager { get; }
    IMembersFactory MembersFactory { get; }

    /// <summary>
    /// Nullable, so code that starts from the default definition has to handle its absence.
    /// </summary>
    IBusinessProcessDefinition? DefaultBusinessProcessDefinition { get; }
    IUser? CurrentUser { get; }
    /// <summary>
    /// Short overload. The longer one also takes a ready business process, a creator, an id and a
    /// status, plus start and completion dates that default to null.
    /// </summary>
    ITicket CreateTicket(string structureItemLocation, DateTime dateOfCreation);
    ITicket CreateTicket(IBusinessProcess businessProcess, 
        string structureItemLocation, DateTime dateOfCreation, IUser creator, 
        Guid id, 
        TicketStatus status, 
        DateTime? dateOfStart = null, 
        DateTime? dateOfCompletion = null);

    /// <summary>
    /// Builds a user task definition within a lane definition. The input command name, icon code,
    /// status and headers go with it, and the options default to None.
    /// </summary>
    IUserTaskDefinition CreateUserTaskDefinition(string name, 
        ILaneDefinition laneDefinition, 
        string inputCommandName, int inputCommandIconCode, TicketStatus inputStatus, 
        string inputEventHeaderFoundation, 
        string inputNotificationHeader, BusinessProcessItemDefinitionOptions options = BusinessProcessItemDefinitionOptions.None);
    void MakePermanent(IRunTimeClass @class);
    /// <summary>
    /// Start, gateway and finish event definitions are each created within a lane definition, so
    /// that lane definition has to be created first.
    /// </summary>
    IStartEventDefinition CreateStartEventDefinition(ILaneDefinition laneDefinition);
    IBusinessProcessDefinition CreateBusinessProcessDefinition();
    IGatewayDefinition CreateGatewayDefinition(ILaneDefinition laneDefinition);
    IFinishEventDefinition CreateFinishEventDefinition(ILaneDefinition laneDefinition, 
        string inputCommandName, int inputCommandIconCode, TicketStatus inputStatus, 
        string inputEventHeaderFoundation,
        string inputNotificationHeader, BusinessProcessItemDefinitionOptions options = BusinessProcessItemDefinitionOptions.None);
    /// <summary>
    /// Lane definitions belong to one process definition and take a type, a nature text and
    /// permissions that default to None. IsLaneInitiation, IsLaneExecution, IsLaneApproving and
    /// IsLaneFinish later classify them.
    /// </summary>
    ILaneDefinition CreateLaneDefinition(IBusinessProcessDefinition businessProcessDefinition, LaneDefinitionType laneDefinitionType, string nature, LanePermissions lanePermissions = LanePermissions.None);
    IUserTask CreateUserTask(IUserTaskDefinition userTaskDefinition, ILane lane);
    IFinishEvent CreateFinishEvent(IFinishEventDefinition finishEventDefinition, ILane lane);
    IGateway CreateGateway(IGatewayDefinition gatewayDefinition, ILane lane);
    ISequenceFlow CreateSequenceFlow(ISequenceFlowDefinition sequenceFlowDefinition, ILane lane);
    IStartEvent CreateStartEvent(IStartEventDefinition startEventDefinition, ILane lane);
    /// <summary>
    /// Commands are made for a finish event, a sequence flow or a user task. Unlike the other two,
    /// the sequence flow variant takes no name or icon.
    /// </summary>
    IBusinessProcessCommand CreateFinishEventCommand(string name, int iconCode, IFinishEvent finishEvent);
    IBusinessProcessCommand CreateSequenceFlowCommand(ISequenceFlow sequenceFlow);
    IBusinessProcessCommand CreateUserTaskCommand(string name, int iconCode, IUserTask userTask);
    /// <summary>
    /// Needs both the lane definition and the live process the lane belongs to.
    /// </summary>
    ILane CreateLane(ILaneDefinition laneDefinition, IBusinessProcess businessProcess);
    /// <summary>
    /// Shorter overload. The one further down also sets the creation date, the edited flag and the
    /// author.
    /// </summary>
    ITicketMessage CreateTicketMessage(ITicketMessagesOwner ticketMessagesOwner, TicketMessageType messageType, string body, string header);
    /// <summary>
    /// Overload without a completion date; the one further down takes it explicitly.
    /// </summary>
    IBusinessProcessDisplayItemStored CreateBusinessProcessDisplayItemStored(IUserTask userTask);
    IUser GetUser(IUserData data);
    IStructureItem GetStructureItem(IStructureItemData data);
    ITicketStructureItemContextStorageStored EnsureTicketAccountableUsersInfoStorageStored(IStructureItem structureItem);
    ITicketStructureItemContextStorage EnsureTicketAccountableUsersInfoStorage(IStructureItem structureItem);
    /// <summary>
    /// Lane queries by user come in pairs: these return the lanes, and the matching GetPublisher
    /// methods return an IPublisher instead.
    /// </summary>
    IEnumerable<ILane> GetAllLanesThatUserOwns(IUser user);
    IEnumerable<ILane> GetAllLanesThatAreAvailableForUser(IUser user);
    Welletec.Polynom.Common.Subscriptions.IPublisher GetPublisherAllLanesThatUserOwns(IUser user);
    Welletec.Polynom.Common.Subscriptions.IPublisher GetPublisherAllLanesThatAreAvailableForUser(IUser user);
    /// <summary>
    /// Nullable return, so callers must handle a location with no structure item.
    /// </summary>
    IStructureItem? GetStructureItemBy(string location);
    /// <summary>
    /// A sequence flow's command name and icon are given on its definition, which is why
    /// CreateSequenceFlowCommand takes only the flow.
    /// </summary>
    ISequenceFlowDefinition CreateSequenceFlowDefinition(string commandName, int commandIconCode, ILaneDefinition laneDefinition, BusinessProcessItemDefinitionOptions options = BusinessProcessItemDefinitionOptions.None);
    /// <summary>
    /// Approval stages are created on a stored structure item context storage under a caller-given
    /// name.
    /// </summary>
    IApprovementStageStored CreateApprovementStage(ITicketStructureItemContextStorageStored ticketStructureItemContextStorageStored, string name);
    string GetDisplayPathBy(IStructureItem structureItem);
    /// <summary>
    /// Nullable, so an unresolved location yields no object.
    /// </summary>
    IModelObject? GetObjectByLocation(string objectLocation);
    IList<IConcept> GetTicketBuiltinConcepts();
    /// <summary>
    /// The ticket concept plus the property definitions below cover number, nature, initiator,
    /// current accountable user, status, priority and planned completion date.
    /// </summary>
    IConcept TicketConcept { get; }
    IStringPropertyDefinition NumberPropertyDefinition { get; }
    IEnumPropertyDefinition TicketNaturePropertyDefinition { get; }
    IStringPropertyDefinition TicketInitiatorPropertyDefinition { get; }
    IStringPropertyDefinition TicketCurrentAccountableUserPropertyDefinition { get; }
    IEnumPropertyDefinition TicketStatusPropertyDefinition { get; }
    IEnumPropertyDefinition TicketPriorityPropertyDefinition { get; }
    IDateTimePropertyDefinition PlannedDateOfCompletionPropertyDefinition { get; }
    void Deploy();
    /// <summary>
    /// Nature, status and priority each have a converter pair: one reads the enum from an
    /// IPropertyValue, the other builds an EnumPropertyValueProxy for a value.
    /// </summary>
    TicketNature GetTicketNature(IPropertyValue propertyValue);
    EnumPropertyValueProxy GetTicketNaturePropertyValue(TicketNature value);
    TicketStatus GetTicketStatus(IPropertyValue propertyValue);
    EnumPropertyValueProxy GetTicketStatusPropertyValue(TicketStatus value);
    TicketPriority GetTicketPriority(IPropertyValue propertyValue);
    EnumPropertyValueProxy GetTicketPriorityPropertyValue(TicketPriority value);
    /// <summary>
    /// A log record is created for a ticket within a stored log, and the stored log is reached
    /// through the classification item it is kept for.
    /// </summary>
    ITicketsLogRecord CreateTicketsLogRecord(ITicketsLogStored ticketsLog, ITicket ticket);
    ITicketsLogStored EnsureTicketsLogStored(IClassificationItem sourceObject);
    ITicketsLogStored GetTicketsLogStored(IClassificationItem sourceObject);
    IList<Welletec.Polynom.Common.Subscriptions.IPublisher> GetPublishersTicketsLogStored(IClassificationItem sourceObject);
    /// <summary>
    /// The live log is reached either from its source classification item or from a stored log.
    /// </summary>
    ITicketsLog GetTicketsLog(IClassificationItem sourceObject);
    ITicketsLog GetTicketsLog(ITicketsLogStored storedLog);
    bool CanModelObjectBeObjectOfTicket(IModelObject modelObject);
    ITicketStructureItemContextStorageStored GetTicketStructureItemContextStorageStored(IStructureItem structureItem);
    IList<Welletec.Polynom.Common.Subscriptions.IPublisher> GetPublishersTicketStructureItemContextStorageStored(IStructureItem structureItem);
    /// <summary>
    /// Display texts for an absent structure item or an absent accountable user.
    /// </summary>
    string StructureItemIsNullDisplayValue { get; }
    string CurrentAccountableUserIsNullDisplayValue { get; }
    ITicketUserOptions CreateTicketUserOptions();
    /// <summary>
    /// The result is the kind of process that BuildBusinessProcess on a definition and the node
    /// creators above work on.
    /// </summary>
    IBusinessProcess CreateBusinessProcess(IBusinessProcessDefinition businessProcessDefinition);
    ITicketMessage CreateTicketMessage(ITicketMessagesOwner ticketMessagesOwner, TicketMessageType messageType, string body, string header, DateTime dateOfCreation, bool isEdited, IUser author);
    IEnumerable<ITicketStructureItemContextStorage> GetTicketStructureItemContextStorage();
    IBusinessProcessDisplayItemStored CreateBusinessProcessDisplayItemStored(IUserTask userTask, DateTime dateOfCompletion);
    /// <summary>
    /// Accepts a null initial structure item.
    /// </summary>
    IEnumerable<IPropertyOwner> GetTicketStructureItemContextStorageStoredRealizers(IStructureItem? initialStructureItem);
    /// <summary>
    /// These four checks classify a lane definition as initiation, execution, approving or finish.
    /// </summary>
    bool IsLaneInitiation(ILaneDefinition lane);
    bool IsLaneExecution(ILaneDefinition lane);
    bool IsLaneApproving(ILaneDefinition lane);
    bool IsLaneFinish(ILaneDefinition lane);
}
