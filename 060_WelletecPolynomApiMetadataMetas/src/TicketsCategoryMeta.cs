/*
 * Registers metadata for a ticket category: two collections and one operation on top of
 * ApiObjectMeta, with CreateTableAsync registered using OperationOptions.None.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Метаданные типа "Категория замечаний".
/// </summary>
public class TicketsCategoryMeta : ApiObjectMeta
{
    public TicketsCategoryMeta(
        ObjectType objectType) : base(objectType)
    {
        // These calls omit this. but reach the same inherited registration methods.
        Tickets = RegisterCollectionMeta(nameof(Tickets));
        UnreadTickets = RegisterCollectionMeta(nameof(UnreadTickets));
        CreateTableAsync = this.RegisterOperationMeta(nameof(CreateTableAsync), OperationOptions.None);
    }

    public CollectionMeta Tickets { get; }

    public CollectionMeta UnreadTickets { get; }

    public OperationMeta CreateTableAsync { get; }
}
