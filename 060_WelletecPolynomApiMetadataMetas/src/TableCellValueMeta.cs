using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

///<summary>
/// TableCellValue-объект. Значение ячейки таблицы.
///</summary>
public class TableCellValueMeta : ApiObjectMeta
{
    public TableCellValueMeta
    (
        ObjectType objectType
    ) : base(objectType)
    {
        // A cell value is keyed by the property definition, while TableCellMeta keys its cell by
        // the column.
        PropertyDefinition = RegisterAttributeMeta("PropertyDefinition", MemberTypes.Role);
        PropertyValue = RegisterAttributeMeta("PropertyValue", MemberTypes.Role);
    }

    /// <summary>
    /// Свойство.
    /// </summary>
    public AttributeMeta PropertyDefinition { get; }

    /// <summary>
    /// Значение свойства.
    /// </summary>
    public AttributeMeta PropertyValue { get; }
}
