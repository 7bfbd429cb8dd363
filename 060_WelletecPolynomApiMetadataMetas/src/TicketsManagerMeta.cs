/*
 * Registers metadata for the tickets manager object type. After ApiObjectMeta is built and the
 * numerator-owner interface is registered, the constructor adds seven ticket collections, a
 * derived category attribute for each of them, two Role attributes and a set of operations,
 * including one table-building operation per collection. The trios match only by name, as in
 * AllTickets, AllTicketsCategory and CreateAllTicketsTableAsync. Adding or renaming a ticket list
 * therefore means changing all three registrations and their properties together.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Метаданные типа "Менеджер замечаний".
/// </summary>
public class TicketsManagerMeta : ApiObjectMeta
{
    /// <summary>
    /// The one interface meta passed in is registered before every member, as in TicketMeta.
    /// </summary>
    public TicketsManagerMeta(
        ObjectType objectType,
        IntfNumeratorOwnerMeta intfNumeratorOwnerMeta) : base(objectType)
    {
        this.RegisterInterface(intfNumeratorOwnerMeta);
        
        // The seven collections are registered in the order All, MyRelated, MyInactive,
        // MyOutgoing, MyFinished, MyIncoming, MyProcessed. The category attributes and table
        // operations below follow the same order.
        AllTickets = this.RegisterCollectionMeta(nameof(AllTickets));
        MyRelatedTickets = this.RegisterCollectionMeta(nameof(MyRelatedTickets));
        MyInactiveTickets = this.RegisterCollectionMeta(nameof(MyInactiveTickets));
        MyOutgoingTickets = this.RegisterCollectionMeta(nameof(MyOutgoingTickets));
        MyFinishedTickets = this.RegisterCollectionMeta(nameof(MyFinishedTickets));
        MyIncomingTickets = this.RegisterCollectionMeta(nameof(MyIncomingTickets));
        MyProcessedTickets = this.RegisterCollectionMeta(nameof(MyProcessedTickets));
        // ConceptAppointer and TicketMigrationManager are the only Role members; every category
        // attribute is a DerivedAttribute.
        ConceptAppointer = this.RegisterAttributeMeta(nameof(ConceptAppointer), MemberTypes.Role);
        AllTicketsCategory = this.RegisterAttributeMeta(nameof(AllTicketsCategory), MemberTypes.DerivedAttribute);
        MyRelatedTicketsCategory = this.RegisterAttributeMeta(nameof(MyRelatedTicketsCategory), MemberTypes.DerivedAttribute);
        MyInactiveTicketsCategory = this.RegisterAttributeMeta(nameof(MyInactiveTicketsCategory), MemberTypes.DerivedAttribute);
        MyOutgoingTicketsCategory = this.RegisterAttributeMeta(nameof(MyOutgoingTicketsCategory), MemberTypes.DerivedAttribute);
        MyFinishedTicketsCategory = this.RegisterAttributeMeta(nameof(MyFinishedTicketsCategory), MemberTypes.DerivedAttribute);
        MyIncomingTicketsCategory = this.RegisterAttributeMeta(nameof(MyIncomingTicketsCategory), MemberTypes.DerivedAttribute);
        MyProcessedTicketsCategory = this.RegisterAttributeMeta(nameof(MyProcessedTicketsCategory), MemberTypes.DerivedAttribute);
        TicketMigrationManager = this.RegisterAttributeMeta(nameof(TicketMigrationManager), MemberTypes.Role);
        // CreateTicketByStructureItemLocation and the message-creating operation use the overload
        // without OperationOptions. The rest, from GetAccountableUsersSettingsForByStructureItem
        // through GetTicketsLogBySourceObject, pass OperationOptions.None.
        CreateTicketByStructureItemLocation = this.RegisterOperationMeta(nameof(CreateTicketByStructureItemLocation));
        GetAccountableUsersSettingsForByStructureItem = this.RegisterOperationMeta(nameof(GetAccountableUsersSettingsForByStructureItem), OperationOptions.None);
        // Each table operation pairs with the collection of the same stem, for example
        // CreateMyInactiveTicketsTableAsync with MyInactiveTickets.
        CreateAllTicketsTableAsync = this.RegisterOperationMeta(nameof(CreateAllTicketsTableAsync), OperationOptions.None);
        CreateMyRelatedTicketsTableAsync = this.RegisterOperationMeta(nameof(CreateMyRelatedTicketsTableAsync), OperationOptions.None);
        CreateMyInactiveTicketsTableAsync = this.RegisterOperationMeta(nameof(CreateMyInactiveTicketsTableAsync), OperationOptions.None);
        CreateMyOutgoingTicketsTableAsync = this.RegisterOperationMeta(nameof(CreateMyOutgoingTicketsTableAsync), OperationOptions.None);
        CreateMyFinishedTicketsTableAsync = this.RegisterOperationMeta(nameof(CreateMyFinishedTicketsTableAsync), OperationOptions.None);
        CreateMyIncomingTicketsTableAsync = this.RegisterOperationMeta(nameof(CreateMyIncomingTicketsTableAsync), OperationOptions.None);
        CreateMyProcessedTicketsTableAsync = this.RegisterOperationMeta(nameof(CreateMyProcessedTicketsTableAsync), OperationOptions.None);
        GetTicketsLogBySourceObject = this.RegisterOperationMeta(nameof(GetTicketsLogBySourceObject), OperationOptions.None);
        // The name lists every parameter, so the registered operation name is this whole
        // identifier; the statement wraps only for length.
        CreateTicketMessageByTicketMessagesOwnerAndMessageTypeAndBodyAndHeaderStoredAndDateOfCreationAndIsEditedAndAuthor = 
            this.RegisterOperationMeta(nameof(CreateTicketMessageByTicketMessagesOwnerAndMessageTypeAndBodyAndHeaderStoredAndDateOfCreationAndIsEditedAndAuthor));
    }

    /// <summary>
    /// Each property has only a getter and is filled once by the constructor with the entry its
    /// registration returned.
    /// </summary>
    public CollectionMeta AllTickets { get; }

    public CollectionMeta MyRelatedTickets { get; }

    public CollectionMeta MyInactiveTickets { get; }

    public CollectionMeta MyOutgoingTickets { get; }

    public CollectionMeta MyFinishedTickets { get; }

    public CollectionMeta MyIncomingTickets { get; }

    public CollectionMeta MyProcessedTickets { get; }

    public AttributeMeta ConceptAppointer { get; }

    public AttributeMeta AllTicketsCategory { get; }

    public AttributeMeta MyRelatedTicketsCategory { get; }

    public AttributeMeta MyInactiveTicketsCategory { get; }

    public AttributeMeta MyOutgoingTicketsCategory { get; }

    public AttributeMeta MyFinishedTicketsCategory { get; }

    public AttributeMeta MyIncomingTicketsCategory { get; }

    public AttributeMeta MyProcessedTicketsCategory { get; }

    public AttributeMeta TicketMigrationManager { get; }

    public OperationMeta CreateTicketByStructureItemLocation { get; }

    public OperationMeta GetAccountableUsersSettingsForByStructureItem { get; }

    public OperationMeta CreateAllTicketsTableAsync { get; }

    public OperationMeta CreateMyRelatedTicketsTableAsync { get; }

    public OperationMeta CreateMyInactiveTicketsTableAsync { get; }

    public OperationMeta CreateMyOutgoingTicketsTableAsync { get; }

    public OperationMeta CreateMyFinishedTicketsTableAsync { get; }

    public OperationMeta CreateMyIncomingTicketsTableAsync { get; }

    public OperationMeta CreateMyProcessedTicketsTableAsync { get; }

    public OperationMeta GetTicketsLogBySourceObject { get; }

    /// <summary>
    /// Uses a block-bodied getter, but it is still a get-only auto-property assigned in the
    /// constructor.
    /// </summary>
    public OperationMeta CreateTicketMessageByTicketMessagesOwnerAndMessageTypeAndBodyAndHeaderStoredAndDateOfCreationAndIsEditedAndAuthor
    {
        get;
    }
}
