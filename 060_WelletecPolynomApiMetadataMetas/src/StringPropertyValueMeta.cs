using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

///<summary>
/// StringPropertyValue-объект. Значение свойства информация.
///</summary>
public class StringPropertyValueMeta : PropertyValueMeta
{
    /// <summary>
    /// The value and its null flag are separate attributes, both possibly undefined, so an empty
    /// string and "no value" stay distinct.
    /// </summary>
    public StringPropertyValueMeta
    (
        ObjectType objectType
    ) : base(objectType)
    {
        IsNull = RegisterAttributeMeta("IsNull", MemberTypes.Attribute | MemberTypes.Undefined);
        Value = RegisterAttributeMeta("Value", MemberTypes.Attribute | MemberTypes.Undefined);
    }

    /// <summary>
    /// Признак, указывающий, что значение свойства типа Строка неопределено.
    /// </summary>
    public AttributeMeta IsNull { get; }

    /// <summary>
    /// Значение свойства типа Строка.
    /// </summary>
    public AttributeMeta Value { get; }
}
