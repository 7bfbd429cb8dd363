/*
 * Registers metadata for one tickets log record. Ticket and Log are Role attributes, while
 * TicketName, TicketNumber and TicketDateOfCompletion are registered without a MemberTypes value.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Метаданные типа "Запись журнала замечаний".
/// </summary>
public class TicketsLogRecordMeta : ApiObjectMeta
{
    public TicketsLogRecordMeta(
        ObjectType objectType) : base(objectType)
    {
        Ticket = RegisterAttributeMeta(nameof(Ticket), MemberTypes.Role);
        Log = RegisterAttributeMeta(nameof(Log), MemberTypes.Role);
        TicketName = RegisterAttributeMeta(nameof(TicketName));
        TicketNumber = RegisterAttributeMeta(nameof(TicketNumber));
        TicketDateOfCompletion = RegisterAttributeMeta(nameof(TicketDateOfCompletion));
    }

    /// <summary>
    /// Each property is read-only and set once in the constructor from its registration call.
    /// </summary>
    public AttributeMeta Ticket { get; }

    public AttributeMeta Log { get; }

    public AttributeMeta TicketName { get; }

    public AttributeMeta TicketNumber { get; }

    public AttributeMeta TicketDateOfCompletion { get; }
}
