/*
 * Adds ticket-specific members to the business process context metadata. After
 * BusinessProcessContextMeta is built from the object type, two Role attributes and one operation
 * are registered and kept in get-only properties.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Метаданные типа "Контекст элемента структуры для замечаний".
/// </summary>
public class TicketStructureItemContextMeta : BusinessProcessContextMeta
{
    public TicketStructureItemContextMeta(
        ObjectType objectType) : base(objectType)
    {
        StructureItem = this.RegisterAttributeMeta(nameof(StructureItem), MemberTypes.Role);
        BusinessProcess = this.RegisterAttributeMeta(nameof(BusinessProcess), MemberTypes.Role);
        SetStructureItemByValueAndRebuildExecutionAndRebuildApproving = this.RegisterOperationMeta(nameof(SetStructureItemByValueAndRebuildExecutionAndRebuildApproving));
    }

    public AttributeMeta StructureItem { get; }

    public AttributeMeta BusinessProcess { get; }

    /// <summary>
    /// Declared with a block-bodied getter, but it is still a get-only auto-property set once in
    /// the constructor.
    /// </summary>
    public OperationMeta SetStructureItemByValueAndRebuildExecutionAndRebuildApproving
    {
        get;
    }
}
