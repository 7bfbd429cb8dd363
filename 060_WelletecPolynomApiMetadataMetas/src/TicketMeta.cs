/*
 * Describes the API shape of the ticket object type as named metadata entries. The constructor
 * hands the ObjectType to ApiObjectMeta and registers ten interface metas supplied by the caller.
 * It then registers the ticket's own attributes, collections and operations, keeping each returned
 * entry in a get-only property. Callers reach a member's metadata through these properties rather
 * than by string. Because every registered name comes from nameof, renaming a property also
 * renames the registered member, and since the properties have no setters, none can be reassigned
 * after the constructor returns.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Метаданные типа "Замечание".
/// </summary>
public class TicketMeta : ApiObjectMeta
{
    /// <summary>
    /// All interface metas are built elsewhere and passed in. The constructor does no null checks
    /// of its own, so a null argument goes straight to RegisterInterface, and that method's
    /// handling decides the outcome.
    /// </summary>
    public TicketMeta(
        ObjectType objectType,
        IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta,
        IntfAbleToHaveNameMeta intfAbleToHaveNameMeta,
        IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta,
        IntfTicketMessagesOwnerMeta intfTicketMessagesOwnerMeta,
        IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta,
        IntfFilesOwnerMeta intfFilesOwnerMeta,
        IntfPropertyOwnerMeta intfPropertyOwnerMeta,
        IntfPropertyValueOwnerMeta intfPropertyValueOwnerMeta,
        IntfAbleToHaveIdMeta intfAbleToHaveIdMeta,
        IntfToastPublisherMeta intfToastPublisherMeta) : base(objectType)
    {
        // Interfaces are registered before any of the type's own members, in the same order as the
        // constructor's parameters.
        this.RegisterInterface(intfAbleToHaveChangeableNameMeta);
        this.RegisterInterface(intfAbleToHaveNameMeta);
        this.RegisterInterface(intfAbleToHaveDescriptionMeta);
        this.RegisterInterface(intfTicketMessagesOwnerMeta);
        this.RegisterInterface(intfDeleteableApiObjectMeta);
        this.RegisterInterface(intfFilesOwnerMeta);
        this.RegisterInterface(intfPropertyOwnerMeta);
        this.RegisterInterface(intfPropertyValueOwnerMeta);
        this.RegisterInterface(intfAbleToHaveIdMeta);
        this.RegisterInterface(intfToastPublisherMeta);
        // Each call registers one member under its property's name together with a MemberTypes
        // tag; nameof(CanEditName) yields "CanEditName", so the registered string always matches
        // the property. The CanEdit, CanDelete, CanAdd, CanRevoke, IsUnread and Commands entries
        // are DerivedAttribute; Status, Priority, the dates, Number, Nature and the two locations
        // are Attribute; Creator and CurrentAccountableUser are Role.
        CanEditName = this.RegisterAttributeMeta(nameof(CanEditName), MemberTypes.DerivedAttribute);
        CanEditDescription = this.RegisterAttributeMeta(nameof(CanEditDescription), MemberTypes.DerivedAttribute);
        Status = this.RegisterAttributeMeta(nameof(Status), MemberTypes.Attribute);
        Commands = this.RegisterAttributeMeta(nameof(Commands), MemberTypes.DerivedAttribute);
        // Where a CanEdit flag has a partner attribute in this class, the partner is registered
        // right after it, as with CanEditPriority then Priority. CanEditName, CanEditDescription,
        // CanEditAdditionalProperties and CanEditAttachments have no partner attribute registered
        // here.
        CanEditPriority = this.RegisterAttributeMeta(nameof(CanEditPriority), MemberTypes.DerivedAttribute);
        Priority = this.RegisterAttributeMeta(nameof(Priority), MemberTypes.Attribute);
        Creator = this.RegisterAttributeMeta(nameof(Creator), MemberTypes.Role);
        CanEditCurrentAccountableUser = this.RegisterAttributeMeta(nameof(CanEditCurrentAccountableUser), MemberTypes.DerivedAttribute);
        CurrentAccountableUser = this.RegisterAttributeMeta(nameof(CurrentAccountableUser), MemberTypes.Role);
        DateOfCreation = this.RegisterAttributeMeta(nameof(DateOfCreation), MemberTypes.Attribute);
        DateOfCompletion = this.RegisterAttributeMeta(nameof(DateOfCompletion), MemberTypes.Attribute);
        DateOfStart = this.RegisterAttributeMeta(nameof(DateOfStart), MemberTypes.Attribute);
        CanEditPlannedDateOfCompletion = this.RegisterAttributeMeta(nameof(CanEditPlannedDateOfCompletion), MemberTypes.DerivedAttribute);
        PlannedDateOfCompletion = this.RegisterAttributeMeta(nameof(PlannedDateOfCompletion), MemberTypes.Attribute);
        CanEditNumber = this.RegisterAttributeMeta(nameof(CanEditNumber), MemberTypes.DerivedAttribute);
        Number = this.RegisterAttributeMeta(nameof(Number), MemberTypes.Attribute);
        CanEditNature = this.RegisterAttributeMeta(nameof(CanEditNature), MemberTypes.DerivedAttribute);
        Nature = this.RegisterAttributeMeta(nameof(Nature), MemberTypes.Attribute);
        CanEditStructureItemLocation = this.RegisterAttributeMeta(nameof(CanEditStructureItemLocation), MemberTypes.DerivedAttribute);
        StructureItemLocation = this.RegisterAttributeMeta(nameof(StructureItemLocation), MemberTypes.Attribute);
        CanEditObjectLocation = this.RegisterAttributeMeta(nameof(CanEditObjectLocation), MemberTypes.DerivedAttribute);
        ObjectLocation = this.RegisterAttributeMeta(nameof(ObjectLocation), MemberTypes.Attribute);
        CanEditAdditionalProperties = this.RegisterAttributeMeta(nameof(CanEditAdditionalProperties), MemberTypes.DerivedAttribute);
        CanDelete = this.RegisterAttributeMeta(nameof(CanDelete), MemberTypes.DerivedAttribute);
        CanEditAttachments = this.RegisterAttributeMeta(nameof(CanEditAttachments), MemberTypes.DerivedAttribute);
        // Collections go through RegisterCollectionMeta, which is called without a MemberTypes
        // argument, and come back as CollectionMeta.
        BusinessProcessDisplayItems = this.RegisterCollectionMeta(nameof(BusinessProcessDisplayItems));
        Comments = this.RegisterCollectionMeta(nameof(Comments));
        SystemEvents = this.RegisterCollectionMeta(nameof(SystemEvents));
        CanAddApprovementStage = this.RegisterAttributeMeta(nameof(CanAddApprovementStage), MemberTypes.DerivedAttribute);
        CanRevoke = this.RegisterAttributeMeta(nameof(CanRevoke), MemberTypes.DerivedAttribute);
        IsUnread = this.RegisterAttributeMeta(nameof(IsUnread), MemberTypes.DerivedAttribute);
        // IsSubscribedByCurrentUser is the only attribute in this constructor registered without a
        // MemberTypes value, so it takes whatever the shorter overload applies.
        IsSubscribedByCurrentUser = this.RegisterAttributeMeta(nameof(IsSubscribedByCurrentUser));
        // Operations are registered by name. Every one except IsSubscribedByUserByUser uses the
        // overload without OperationOptions, while that one passes OperationOptions.None
        // explicitly.
        SetCurrentAccountableUserByValueAndComment = this.RegisterOperationMeta(nameof(SetCurrentAccountableUserByValueAndComment));
        SetStructureItemLocationByNewStructureItemLocationAndCommentAndIsNeededToResetExecutorsAndIsNeededToResetApprovers = this.RegisterOperationMeta(nameof(SetStructureItemLocationByNewStructureItemLocationAndCommentAndIsNeededToResetExecutorsAndIsNeededToResetApprovers));
        SetObjectLocationByNewObjectLocationAndComment = this.RegisterOperationMeta(nameof(SetObjectLocationByNewObjectLocationAndComment));
        ReportToAdministratorByReportMessage = this.RegisterOperationMeta(nameof(ReportToAdministratorByReportMessage));
        AddApprovementStage = this.RegisterOperationMeta(nameof(AddApprovementStage));
        RevokeByComment = this.RegisterOperationMeta(nameof(RevokeByComment));
        IsSubscribedByUserByUser = this.RegisterOperationMeta(nameof(IsSubscribedByUserByUser), OperationOptions.None);
        AddSubscriberByUser = this.RegisterOperationMeta(nameof(AddSubscriberByUser));
        RemoveSubscriberByUser = this.RegisterOperationMeta(nameof(RemoveSubscriberByUser));
        SetIsUnreadForByUserAndValue = this.RegisterOperationMeta(nameof(SetIsUnreadForByUserAndValue));
        IsUnreadForByUser = this.RegisterOperationMeta(nameof(IsUnreadForByUser));
    }

    /// <summary>
    /// Each property has only a getter and is assigned exactly once in the constructor, with the
    /// entry its registration call returned.
    /// </summary>
    public AttributeMeta CanEditName { get; }

    public AttributeMeta CanEditDescription { get; }

    public AttributeMeta Status { get; }

    public AttributeMeta Commands { get; }

    public AttributeMeta CanEditPriority { get; }

    public AttributeMeta Priority { get; }

    public AttributeMeta Creator { get; }

    public AttributeMeta CanEditCurrentAccountableUser { get; }

    public AttributeMeta CurrentAccountableUser { get; }

    public AttributeMeta DateOfCreation { get; }

    public AttributeMeta DateOfCompletion { get; }

    public AttributeMeta DateOfStart { get; }

    public AttributeMeta CanEditPlannedDateOfCompletion { get; }

    public AttributeMeta PlannedDateOfCompletion { get; }

    public AttributeMeta CanEditNumber { get; }

    public AttributeMeta Number { get; }

    public AttributeMeta CanEditNature { get; }

    public AttributeMeta Nature { get; }

    public AttributeMeta CanEditStructureItemLocation { get; }

    public AttributeMeta StructureItemLocation { get; }

    public AttributeMeta CanEditObjectLocation { get; }

    public AttributeMeta ObjectLocation { get; }

    public AttributeMeta CanEditAdditionalProperties { get; }

    public AttributeMeta CanDelete { get; }

    public AttributeMeta CanEditAttachments { get; }

    public CollectionMeta BusinessProcessDisplayItems { get; }

    public CollectionMeta Comments { get; }

    public CollectionMeta SystemEvents { get; }

    public AttributeMeta CanAddApprovementStage { get; }

    public AttributeMeta CanRevoke { get; }

    public AttributeMeta IsUnread { get; }

    public AttributeMeta IsSubscribedByCurrentUser { get; }

    /// <summary>
    /// Operation names spell out their parameters after By and And, and nameof registers that whole
    /// identifier. Shortening a property name therefore also changes the registered operation name.
    /// </summary>
    public OperationMeta SetCurrentAccountableUserByValueAndComment { get; }

    public OperationMeta SetStructureItemLocationByNewStructureItemLocationAndCommentAndIsNeededToResetExecutorsAndIsNeededToResetApprovers { get; }

    public OperationMeta SetObjectLocationByNewObjectLocationAndComment { get; }

    public OperationMeta ReportToAdministratorByReportMessage { get; }

    public OperationMeta AddApprovementStage { get; }

    public OperationMeta RevokeByComment { get; }

    public OperationMeta IsSubscribedByUserByUser { get; }

    public OperationMeta AddSubscriberByUser { get; }

    public OperationMeta RemoveSubscriberByUser { get; }

    public OperationMeta SetIsUnreadForByUserAndValue { get; }

    public OperationMeta IsUnreadForByUser { get; }
}
