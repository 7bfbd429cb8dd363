using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

///<summary>
/// TableCell-объект. Описатель ячейки таблицы.
///</summary>
public class TableCellMeta : ApiObjectMeta
{
    /// <summary>
    /// Both members use RoleDefault, unlike the Role used in TableCellValueMeta. The two cell types
    /// therefore register their references differently.
    /// </summary>
    public TableCellMeta
    (
        ObjectType objectType
    ) : base(objectType)
    {
        Column = RegisterAttributeMeta("Column", MemberTypes.RoleDefault);
        PropertyValue = RegisterAttributeMeta("PropertyValue", MemberTypes.RoleDefault);
    }

    /// <summary>
    /// Колонка.
    /// </summary>
    public AttributeMeta Column { get; }

    /// <summary>
    /// Значение свойства.
    /// </summary>
    public AttributeMeta PropertyValue { get; }
}
