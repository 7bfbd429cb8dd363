/*
 * Declares the data contracts of the tickets module: tickets with their messages, log records and
 * per-user unread tokens; business process definitions split into lanes and nodes; and the
 * run-time processes, lanes and items that stand beside those definitions. Every interface extends
 * the same base set of engine contracts (core object, access control, identification with equality
 * on IIdentificable, state ownership, publishing and subscription), so each entity can be handled
 * the same way by the engine. Single references are read-write properties. One-to-many and
 * many-to-many relations are get-only ICoreObjectWrapperCollection properties, so callers change
 * the collection's contents instead of assigning a new one. Many-to-many relations go through
 * separate link interfaces that hold one reference per end, and the owning side has
 * Ensure/Get/Remove role methods that take the peer object and return or drop the link object.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Tickets
{
    #region Wrapper Models
    

    #region IBusinessProcessItemDefinitionData
    
    /// <summary>
    /// A node of a process definition. It sits in one lane definition, has edges to other nodes and
    /// lists the run-time items in Realizations. Each edge is an
    /// IBusinessProcessItemDefinitionNextNodesToPrevNodesData record with a NextNodes end and a
    /// PrevNodes end. The node exposes both the peer nodes (NextNodes, PrevNodes) and the edge
    /// records (the two long-named collections).
    /// </summary>
    public interface IBusinessProcessItemDefinitionData : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, System.IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
    
		#region Properties
		
		BusinessProcessItemDefinitionOptions Options { get; set; } 

		#endregion
		
		#region Navigation Properties
		
		/// <summary>
		/// Edge records this node takes part in, one collection per end. Use these when the edge
		/// record itself must be read or changed, not just the peer node.
		/// </summary>
		Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Tickets.IBusinessProcessItemDefinitionNextNodesToPrevNodesData> BusinessProcessItemDefinitionNextNodesToPrevNodesData_NextNodes { get; }
		
		Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Tickets.IBusinessProcessItemDefinitionNextNodesToPrevNodesData> BusinessProcessItemDefinitionNextNodesToPrevNodesData_PrevNodes { get; }
		
		/// <summary>
		/// Lane definition that holds this node; ILaneDefinitionData.BusinessProcessItems is the
		/// collection on the lane's side.
		/// </summary>
		global::Welletec.Polynom.Wrapper.Tickets.ILaneDefinitionData Lane { get; set; } 
		
		/// <summary>
		/// Following nodes. To add, find or drop a single edge by its peer, use the three role
		/// methods below, which take the peer node.
		/// </summary>
		Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Tickets.IBusinessProcessItemDefinitionData> NextNodes { get; }

/// <summary>
/// Takes a peer node and returns the edge record, not the peer, so the caller gets the record that
/// joins the two nodes.
/// </summary>
global::Welletec.Polynom.Wrapper.Tickets.IBusinessProcessItemDefinitionNextNodesToPrevNodesData EnsureRoleNextNodes(global::Welletec.Polynom.Wrapper.Tickets.IBusinessProcessItemDefinitionData obj);

/// <summary>
/// Returns the edge record for the given next node, with the same signature as EnsureRoleNextNodes.
/// </summary>
global::Welletec.Polynom.Wrapper.Tickets.IBusinessProcessItemDefinitionNextNodesToPrevNodesData GetRoleNextNodes(global::Welletec.Polynom.Wrapper.Tickets.IBusinessProcessItemDefinitionData obj);

/// <summary>
/// The bool result reports whether the edge to the given next node was removed; callers that need
/// the edge gone should check it.
/// </summary>
bool RemoveRoleNextNodes(global::Welletec.Polynom.Wrapper.Tickets.IBusinessProcessItemDefinitionData obj);

		/// <summary>
		/// Preceding nodes. The role methods below mirror the NextNodes ones, but for this end of
		/// the edge.
		/// </summary>
		Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Tickets.IBusinessProcessItemDefinitionData> PrevNodes { get; }

global::Welletec.Polynom.Wrapper.Tickets.IBusinessProcessItemDefinitionNextNodesToPrevNodesData EnsureRolePrevNodes(global::Welletec.Polynom.Wrapper.Tickets.IBusinessProcessItemDefinitionData obj);

global::Welletec.Polynom.Wrapper.Tickets.IBusinessProcessItemDefinitionNextNodesToPrevNodesData GetRolePrevNodes(global::Welletec.Polynom.Wrapper.Tickets.IBusinessProcessItemDefinitionData obj);

/// <summary>
/// The bool result reports whether the edge to the given previous node was removed.
/// </summary>
bool RemoveRolePrevNodes(global::Welletec.Polynom.Wrapper.Tickets.IBusinessProcessItemDefinitionData obj);

		/// <summary>
		/// Run-time process items tied to this definition; their type is IBusinessProcessItemData,
		/// not a definition type.
		/// </summary>
		Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Tickets.IBusinessProcessItemData> Realizations { get; }

		#endregion
    
    }
    
    #endregion IBusinessProcessItemDefinitionData
    
    
    #region IBusinessProcessItemDefinitionNextNodesToPrevNodesData
    /// <summary>
    /// Edge record of the definition graph. NextNodes and PrevNodes are single node references
    /// despite their plural names, one for each end of the edge.
    /// </summary>
    public interface IBusinessProcessItemDefinitionNextNodesToPrevNodesData : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, System.IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
		#region Navigation Properties
		
		global::Welletec.Polynom.Wrapper.Tickets.IBusinessProcessItemDefinitionData NextNodes { get; set; } 

global::Welletec.Polynom.Wrapper.Tickets.IBusinessProcessItemDefinitionData PrevNodes { get; set; } 

		#endregion
    }
    
    #endregion IBusinessProcessItemDefinitionNextNodesToPrevNodesData
    
    
    #region IBusinessProcessItemDefinitionWithInputCommandData
    
    /// <summary>
    /// Settings of the command that leads into a node: an int icon code, a command name, two header
    /// strings and a TicketStatus value.
    /// </summary>
    public interface IBusinessProcessItemDefinitionWithInputCommandData : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, System.IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
		#region Properties
		
		int InputCommandIconCode { get; set; } 

string InputCommandName { get; set; } 

string InputEventHeaderFoundation { get; set; } 

string InputNotificationHeader { get; set; } 

/// <summary>
/// Holds a TicketStatus, whose uint values run from None (0) through Inactive 1, Canceled 2, Active
/// 3, Returned 4 and Rejected 5 to Completed 6 and CompletedWithDelay 7. None stands for "no status
/// given".
/// </summary>
global::Welletec.Polynom.Wrapper.Tickets.TicketStatus InputStatusValue { get; set; } 

		#endregion
    
    }
    
    #endregion IBusinessProcessItemDefinitionWithInputCommandData
    
    
    #region IBusinessProcessItemNextNodesToPrevNodesData
    /// <summary>
    /// Edge record between run-time process items, shaped like the definition edge with one
    /// NextNodes and one PrevNodes reference.
    /// </summary>
    public interface IBusinessProcessItemNextNodesToPrevNodesData : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, System.IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
		#region Navigation Properties
		
		global::Welletec.Polynom.Wrapper.Tickets.IBusinessProcessItemData NextNodes { get; set; } 

global::Welletec.Polynom.Wrapper.Tickets.IBusinessProcessItemData PrevNodes { get; set; } 

		#endregion
    }
    
    #endregion IBusinessProcessItemNextNodesToPrevNodesData
    
    
    #region IBusinessProcessUsersSourceData
    /// <summary>
    /// Base for objects that point at a business process; ITicketStructureItemContextData extends
    /// it with a structure item.
    /// </summary>
    public interface IBusinessProcessUsersSourceData : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, System.IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
		#region Navigation Properties
		
		global::Welletec.Polynom.Wrapper.Tickets.IBusinessProcessData BusinessProcess { get; set; } 

		#endregion
    }
    
    #endregion IBusinessProcessUsersSourceData
    
    
    #region IFinishEventDefinitionData
    
    /// <summary>
    /// Combines the input-command settings with the event and node definition contracts, so a
    /// finish event is a graph node that also carries the command leading into it. It also refers
    /// directly to its process definition.
    /// </summary>
    public interface IFinishEventDefinitionData : IBusinessProcessItemDefinitionWithInputCommandData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, System.IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember, IEventDefinitionData, IBusinessProcessItemDefinitionData
    {
		#region Navigation Properties
		
		global::Welletec.Polynom.Wrapper.Tickets.IBusinessProcessDefinitionData BusinessProcessDefinition { get; set; } 

		#endregion
    
    }
    
    #endregion IFinishEventDefinitionData
    
    
    #region ILaneAvailableUserData
    /// <summary>
    /// Link record between a run-time lane and one user. AvailableUsers is a single user reference
    /// despite its plural name.
    /// </summary>
    public interface ILaneAvailableUserData : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, System.IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
		#region Navigation Properties
		
		global::Welletec.Polynom.Wrapper.Security.IUserData AvailableUsers { get; set; } 

global::Welletec.Polynom.Wrapper.Tickets.ILaneData Lane { get; set; } 

		#endregion
    }
    
    #endregion ILaneAvailableUserData
    
    
    #region ILaneData
    
    /// <summary>
    /// Run-time lane of a business process. It holds its definition, the process items placed in
    /// it, a single User, and a many-to-many set of available users kept as ILaneAvailableUserData
    /// records.
    /// </summary>
    public interface ILaneData : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, System.IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
    
		#region Navigation Properties
		
		/// <summary>
		/// Users reached through the records listed in LaneAvailableUserData; the role methods
		/// below work on one user at a time.
		/// </summary>
		Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Security.IUserData> AvailableUsers { get; }

/// <summary>
/// Takes a user and returns the ILaneAvailableUserData record that joins that user to this lane.
/// </summary>
global::Welletec.Polynom.Wrapper.Tickets.ILaneAvailableUserData EnsureRoleAvailableUsers(global::Welletec.Polynom.Wrapper.Security.IUserData obj);

global::Welletec.Polynom.Wrapper.Tickets.ILaneAvailableUserData GetRoleAvailableUsers(global::Welletec.Polynom.Wrapper.Security.IUserData obj);

/// <summary>
/// The bool result reports whether the record for the user was removed.
/// </summary>
bool RemoveRoleAvailableUsers(global::Welletec.Polynom.Wrapper.Security.IUserData obj);

		global::Welletec.Polynom.Wrapper.Tickets.IBusinessProcessData BusinessProcess { get; set; } 
		
		Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Tickets.IBusinessProcessItemData> BusinessProcessItems { get; }

		/// <summary>
		/// Definition this lane comes from; ILaneDefinitionData.Lanes is the collection on the
		/// definition's side.
		/// </summary>
		global::Welletec.Polynom.Wrapper.Tickets.ILaneDefinitionData Definition { get; set; } 

		Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Tickets.ILaneAvailableUserData> LaneAvailableUserData { get; }

		/// <summary>
		/// A single user reference, separate from the AvailableUsers set.
		/// </summary>
		global::Welletec.Polynom.Wrapper.Security.IUserData User { get; set; } 

		#endregion
    
    }
    
    #endregion ILaneData
    
    
    #region ILaneDefinitionData
    
    /// <summary>
    /// Design-time lane: a type, a free-text Nature, permission flags, the process definition it
    /// belongs to, its nodes, and the run-time lanes built on it.
    /// </summary>
    public interface ILaneDefinitionData : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, System.IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
		#region Properties
		
		/// <summary>
		/// LaneDefinitionType values are None 0, Execution 1, Approving 2 and Other 3; None marks
		/// an unset type.
		/// </summary>
		global::Welletec.Polynom.Wrapper.Tickets.LaneDefinitionType LaneDefinitionType { get; set; } 

/// <summary>
/// A string here, unlike ITicketData.Nature, which is the TicketNature enum, so the two cannot be
/// assigned to each other without conversion.
/// </summary>
string Nature { get; set; } 

/// <summary>
/// LanePermissions carries the Flags attribute, so this value may hold several permissions combined
/// with bitwise OR. Test it with a mask or HasFlag, not plain equality.
/// </summary>
global::Welletec.Polynom.Wrapper.Tickets.LanePermissions Permissions { get; set; } 

		#endregion
		
		#region Navigation Properties
		
		global::Welletec.Polynom.Wrapper.Tickets.IBusinessProcessDefinitionData BusinessProcess { get; set; } 
		
		Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Tickets.IBusinessProcessItemDefinitionData> BusinessProcessItems { get; }
		
		Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Tickets.ILaneData> Lanes { get; }

		#endregion
    
    }
    
    #endregion ILaneDefinitionData
    
    
    #region ISecurityElementsToContainerData
    /// <summary>
    /// Link record between an accountable security-elements container and one security element.
    /// Both ends are single references despite their plural names.
    /// </summary>
    public interface ISecurityElementsToContainerData : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, System.IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
		#region Navigation Properties
		
		global::Welletec.Polynom.Wrapper.Tickets.IAccountableSecurityElementsContainerData Containers { get; set; } 

global::Welletec.Polynom.Wrapper.Security.ISecurityElementData SecurityElements { get; set; } 

		#endregion
    }
    
    #endregion ISecurityElementsToContainerData
    
    
    #region ISequenceFlowDefinitionData
    
    /// <summary>
    /// A sequence flow is itself a definition node, so it takes part in NextNodes/PrevNodes edges
    /// like any other node. It adds an int icon code and a command name.
    /// </summary>
    public interface ISequenceFlowDefinitionData : IBusinessProcessItemDefinitionData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, System.IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
		#region Properties
		
		int CommandIconCode { get; set; } 

string CommandName { get; set; } 

		#endregion
    
    }
    
    #endregion ISequenceFlowDefinitionData
    
    
    #region IStartEventData
    
    /// <summary>
    /// Run-time start event: a process item and an event that points to its process through
    /// BusinessProcessForStartEvent.
    /// </summary>
    public interface IStartEventData : IEventData, IBusinessProcessItemData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, System.IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
		#region Navigation Properties
		
		global::Welletec.Polynom.Wrapper.Tickets.IBusinessProcessData BusinessProcessForStartEvent { get; set; } 

		#endregion
    
    }
    
    #endregion IStartEventData
    
    
    #region IStartEventDefinitionData
    
    /// <summary>
    /// Design-time start event. Like IFinishEventDefinitionData, it refers directly to the process
    /// definition, but it does not inherit the input-command settings.
    /// </summary>
    public interface IStartEventDefinitionData : IEventDefinitionData, IBusinessProcessItemDefinitionData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, System.IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
		#region Navigation Properties
		
		global::Welletec.Polynom.Wrapper.Tickets.IBusinessProcessDefinitionData BusinessProcessDefinition { get; set; } 

		#endregion
    
    }
    
    #endregion IStartEventDefinitionData
    
    
    #region ITicketContextData
    
    /// <summary>
    /// Context that owns an accountable security-elements container. It adds a get/set flag about
    /// editing the business process and a collection of approvement stages.
    /// </summary>
    public interface ITicketContextData : IAccountableSecurityElementsContainerOwnerData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, System.IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
		#region Properties
		
		bool CanEditBusinessProcess { get; set; } 

		#endregion
		
		#region Navigation Properties
		
		Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Tickets.IApprovementStageData> ApprovementStages { get; }

		#endregion
    
    }
    
    #endregion ITicketContextData
    
    
    #region ITicketData
    
    /// <summary>
    /// A ticket combines many base contracts: description, name and id, its own message thread
    /// through ITicketMessagesOwnerData, files, property and custom property values, and toast and
    /// persistent publishing. Its scalars cover dates, numbering, nature, priority, status and two
    /// location strings. Its references tie it to its process, creator, log record and manager.
    /// </summary>
    public interface ITicketData : global::Welletec.Polynom.Wrapper.Common.IAbleToHaveDescriptionData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, System.IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember, global::Welletec.Polynom.Wrapper.Common.IAbleToHaveNameData, ITicketMessagesOwnerData, global::Welletec.Polynom.Wrapper.Properties.IFilesOwnerData, global::Welletec.Polynom.Wrapper.Properties.IPropertyValueOwnerData, global::Welletec.Polynom.Wrapper.Properties.ICustomPropertyValueOwnerData, global::Welletec.Polynom.Wrapper.Common.IAbleToHaveIdData, global::Welletec.Polynom.Wrapper.Notifications.IToastMessagesPublisherData, global::Welletec.Polynom.Wrapper.Common.IPersistentPublisherData
    {
    
		#region Properties
		
		/// <summary>
		/// A non-nullable DateTime, so an unfinished ticket still holds some date here. Do not test
		/// it against null; Status, with Completed (6) and CompletedWithDelay (7), also records
		/// completion.
		/// </summary>
		System.DateTime DateOfCompletion { get; set; } 

System.DateTime DateOfCreation { get; set; } 

System.DateTime DateOfStart { get; set; } 

/// <summary>
/// TicketNature values are None 0, Addition 1, Changing 2 and Deletion 3.
/// </summary>
global::Welletec.Polynom.Wrapper.Tickets.TicketNature Nature { get; set; } 

/// <summary>
/// The ticket number is a string; the three members that follow hold an int, a Guid and an int
/// beside it.
/// </summary>
string Number { get; set; } 

int Number_H1 { get; set; } 

System.Guid Number_H2 { get; set; } 

int NumberUniquenessSupport { get; set; } 

string ObjectLocation { get; set; } 

/// <summary>
/// Kept beside DateOfCompletion, so a late finish shows when the actual date is later than the
/// planned one; TicketStatus also has a separate CompletedWithDelay value.
/// </summary>
System.DateTime PlannedDateOfCompletion { get; set; } 

/// <summary>
/// TicketPriority runs None 0, Low 1, Medium 2, High 3 and Maximum 4. A larger uint means a higher
/// priority, and None sorts below Low.
/// </summary>
global::Welletec.Polynom.Wrapper.Tickets.TicketPriority Priority { get; set; } 

/// <summary>
/// Inactive (1) is documented as a new ticket; there are two finished states, Completed (6) and
/// CompletedWithDelay (7).
/// </summary>
global::Welletec.Polynom.Wrapper.Tickets.TicketStatus Status { get; set; } 

string StructureItemLocation { get; set; } 

		#endregion
		
		#region Navigation Properties
		
		global::Welletec.Polynom.Wrapper.Tickets.IBusinessProcessData BusinessProcess { get; set; } 

global::Welletec.Polynom.Wrapper.Security.IUserData Creator { get; set; } 

/// <summary>
/// Log record for this ticket. ITicketsLogRecordData keeps its own TicketName, TicketNumber and
/// TicketDateOfCompletion, so those values can drift from the ticket if only one side is updated.
/// </summary>
global::Welletec.Polynom.Wrapper.Tickets.ITicketsLogRecordData Record { get; set; } 

/// <summary>
/// Manager on the other side of ITicketsManagerData.AllTickets.
/// </summary>
global::Welletec.Polynom.Wrapper.Tickets.ITicketsManagerData TicketsManager { get; set; } 
		
		/// <summary>
		/// Unread-status records for this ticket; each record pairs it with one
		/// ITicketUserOptionsData.
		/// </summary>
		Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Tickets.ITicketUnreadStatusTokenData> TicketUnreadStatusTokenData { get; }
		
		Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Tickets.ITicketUserOptionsData> TicketUserOptions { get; }

/// <summary>
/// The pair of this ticket and one user options object is held as an ITicketUnreadStatusTokenData
/// record, not as a field on the ticket. This method takes the options object and returns that
/// record.
/// </summary>
global::Welletec.Polynom.Wrapper.Tickets.ITicketUnreadStatusTokenData EnsureRoleTicketUserOptions(global::Welletec.Polynom.Wrapper.Tickets.ITicketUserOptionsData obj);

global::Welletec.Polynom.Wrapper.Tickets.ITicketUnreadStatusTokenData GetRoleTicketUserOptions(global::Welletec.Polynom.Wrapper.Tickets.ITicketUserOptionsData obj);

/// <summary>
/// The bool result reports whether the record for the given options was removed.
/// </summary>
bool RemoveRoleTicketUserOptions(global::Welletec.Polynom.Wrapper.Tickets.ITicketUserOptionsData obj);

		#endregion
    
    }
    
    #endregion ITicketData
    
    
    #region ITicketMessageData
    
    /// <summary>
    /// A message is itself an ITicketMessagesOwnerData, so messages can hold nested messages; Owner
    /// points one level up.
    /// </summary>
    public interface ITicketMessageData : ITicketMessagesOwnerData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, System.IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
    
		#region Properties
		
		string Body { get; set; } 

System.DateTime DateOfCreation { get; set; } 

string Header { get; set; } 

/// <summary>
/// A separate flag, because the message stores only DateOfCreation as a date.
/// </summary>
bool IsEdited { get; set; } 

/// <summary>
/// TicketMessageType values are None 0, Comment 1 and SystemEvent 2. None is documented as ordinary
/// commenting, so both 0 and 1 describe comments.
/// </summary>
global::Welletec.Polynom.Wrapper.Tickets.TicketMessageType MessageType { get; set; } 

		#endregion
		
		#region Navigation Properties
		
		global::Welletec.Polynom.Wrapper.Security.IUserData Author { get; set; } 

/// <summary>
/// Typed as the owner contract, so this can be an ITicketData or another ITicketMessageData.
/// </summary>
global::Welletec.Polynom.Wrapper.Tickets.ITicketMessagesOwnerData Owner { get; set; } 

		#endregion
    
    }
    
    #endregion ITicketMessageData
    
    
    #region ITicketMessagesOwnerData
    /// <summary>
    /// Shared by tickets and messages so that both can hold child messages;
    /// ITicketMessageData.Owner points from the child back to the holder.
    /// </summary>
    public interface ITicketMessagesOwnerData : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, System.IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
		#region Navigation Properties
		
		Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Tickets.ITicketMessageData> Messages { get; }

		#endregion
    }
    
    #endregion ITicketMessagesOwnerData
    
    
    #region ITicketStructureItemContextData
    
    /// <summary>
    /// One of two contracts with a StructureItem. This one points at a business process;
    /// ITicketStructureItemContextStorageData is a ticket context that owns security elements.
    /// </summary>
    public interface ITicketStructureItemContextData : IBusinessProcessUsersSourceData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, System.IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
		#region Navigation Properties
		
		global::Welletec.Polynom.Wrapper.Properties.IStructureItemData StructureItem { get; set; } 

		#endregion
    
    }
    
    #endregion ITicketStructureItemContextData
    
    
    #region ITicketStructureItemContextStorageData
    
    /// <summary>
    /// Ticket context tied to a structure item. It also takes on concept-appointer and id
    /// contracts.
    /// </summary>
    public interface ITicketStructureItemContextStorageData : ITicketContextData, IAccountableSecurityElementsContainerOwnerData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, System.IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember, global::Welletec.Polynom.Wrapper.Properties.IConceptAppointerData, global::Welletec.Polynom.Wrapper.Common.IAbleToHaveIdData
    {
		#region Navigation Properties
		
		global::Welletec.Polynom.Wrapper.Properties.IStructureItemData StructureItem { get; set; } 

		#endregion
    
    }
    
    #endregion ITicketStructureItemContextStorageData
    
    
    #region ITicketUnreadStatusTokenData
    /// <summary>
    /// Link record for one ticket and user-options pair; both ends are single references despite
    /// their plural names.
    /// </summary>
    public interface ITicketUnreadStatusTokenData : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, System.IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
		#region Navigation Properties
		
		global::Welletec.Polynom.Wrapper.Tickets.ITicketUserOptionsData TicketUserOptions { get; set; } 

global::Welletec.Polynom.Wrapper.Tickets.ITicketData UnreadTickets { get; set; } 

		#endregion
    }
    
    #endregion ITicketUnreadStatusTokenData
    
    
    #region ITicketUserOptionsData
    
    /// <summary>
    /// Per-user ticket options that extend IAdditionalUserOptionsData. UnreadTickets is reached
    /// through the same ITicketUnreadStatusTokenData records that the ticket lists.
    /// </summary>
    public interface ITicketUserOptionsData : global::Welletec.Polynom.Wrapper.Security.IAdditionalUserOptionsData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, System.IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
    
		#region Navigation Properties
		
		Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Tickets.ITicketUnreadStatusTokenData> TicketUnreadStatusTokenData { get; }
		
		Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Tickets.ITicketData> UnreadTickets { get; }

/// <summary>
/// The mirror of ITicketData.EnsureRoleTicketUserOptions: it takes the ticket and returns the
/// record for the pair.
/// </summary>
global::Welletec.Polynom.Wrapper.Tickets.ITicketUnreadStatusTokenData EnsureRoleUnreadTickets(global::Welletec.Polynom.Wrapper.Tickets.ITicketData obj);

global::Welletec.Polynom.Wrapper.Tickets.ITicketUnreadStatusTokenData GetRoleUnreadTickets(global::Welletec.Polynom.Wrapper.Tickets.ITicketData obj);

/// <summary>
/// The bool result reports whether the record for the given ticket was removed.
/// </summary>
bool RemoveRoleUnreadTickets(global::Welletec.Polynom.Wrapper.Tickets.ITicketData obj);

		#endregion
    
    }
    
    #endregion ITicketUserOptionsData
    
    
    #region ITicketsLogData
    
    /// <summary>
    /// Log tied to one classification item; each of its records points back through
    /// ITicketsLogRecordData.Log.
    /// </summary>
    public interface ITicketsLogData : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, System.IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
    
		#region Navigation Properties
		
		global::Welletec.Polynom.Wrapper.Properties.IClassificationItemData ClassificationItem { get; set; } 
		
		Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Tickets.ITicketsLogRecordData> Records { get; }

		#endregion
    
    }
    
    #endregion ITicketsLogData
    
    
    #region ITicketsLogRecordData
    
    /// <summary>
    /// Besides the Ticket reference, a record keeps its own name, number and completion date
    /// values.
    /// </summary>
    public interface ITicketsLogRecordData : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, System.IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
		#region Properties
		
		System.DateTime TicketDateOfCompletion { get; set; } 

string TicketName { get; set; } 

string TicketNumber { get; set; } 

		#endregion
		
		#region Navigation Properties
		
		global::Welletec.Polynom.Wrapper.Tickets.ITicketsLogData Log { get; set; } 

global::Welletec.Polynom.Wrapper.Tickets.ITicketData Ticket { get; set; } 

		#endregion
    
    }
    
    #endregion ITicketsLogRecordData
    
    
    #region ITicketsManagerData
    
    /// <summary>
    /// Numerator owner that lists tickets in AllTickets; ITicketData.TicketsManager is the
    /// reference from the ticket's side.
    /// </summary>
    public interface ITicketsManagerData : global::Welletec.Polynom.Wrapper.Common.INumeratorOwnerData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, System.IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
		#region Navigation Properties
		
		Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Tickets.ITicketData> AllTickets { get; }

		#endregion
    
    }
    
    #endregion ITicketsManagerData
    
    
    #region IUserTaskData
    
    /// <summary>
    /// Run-time user task: a process item with a collection of display items.
    /// </summary>
    public interface IUserTaskData : IBusinessProcessItemData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, System.IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
    {
		#region Navigation Properties
		
		Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Tickets.IBusinessProcessDisplayItemData> BusinessProcessDisplayItems { get; }

		#endregion
    
    }
    
    #endregion IUserTaskData
	
    #endregion Wrapper Models
}
