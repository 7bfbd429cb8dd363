using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// TableColumnDefinition-объект. Описывает колонку таблицы структурных элементов:
/// тип отображаемого свойства, хранящегося в этой колонке и его шаблон.
/// </summary>
public class TableColumnDefinitionMeta : ApiObjectMeta
{
    /// <summary>
    /// The id interface is registered so that columns can be referenced by id.
    /// </summary>
    public TableColumnDefinitionMeta
    (
        ObjectType objectType,
        IntfAbleToHaveIdMeta intfAbleToHaveIdMeta
    ) : base(objectType)
    {
        RegisterInterface(intfAbleToHaveIdMeta);

        // PropertyQualifier and MeasureUnit are roles referring to other objects. Width is a plain
        // attribute.
        PropertyQualifier = RegisterAttributeMeta("PropertyQualifier", MemberTypes.Role);
        MeasureUnit = RegisterAttributeMeta("MeasureUnit", MemberTypes.Role);
        Width = RegisterAttributeMeta("Width", MemberTypes.Attribute);
    }

    /// <summary>
    /// Определение отображаемого свойства.
    /// </summary>
    public AttributeMeta PropertyQualifier { get; }

    /// <summary>
    /// Единица измерения.
    /// </summary>
    public AttributeMeta MeasureUnit { get; }

    /// <summary>
    /// Ширина колонки.
    /// </summary>
    public AttributeMeta Width { get; }
}
