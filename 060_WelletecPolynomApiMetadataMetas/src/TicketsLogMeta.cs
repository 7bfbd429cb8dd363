/*
 * Registers metadata for the tickets log: an Owner attribute tagged as a Role and a
 * CompletedTicketRecords collection, each kept in a get-only property set in the constructor.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Метаданные типа "Журнал замечаний".
/// </summary>
public class TicketsLogMeta : ApiObjectMeta
{
    public TicketsLogMeta(
        ObjectType objectType) : base(objectType)
    {
        Owner = RegisterAttributeMeta(nameof(Owner), MemberTypes.Role);
        CompletedTicketRecords = RegisterCollectionMeta(nameof(CompletedTicketRecords));
    }

    public AttributeMeta Owner { get; }

    public CollectionMeta CompletedTicketRecords { get; }
}
