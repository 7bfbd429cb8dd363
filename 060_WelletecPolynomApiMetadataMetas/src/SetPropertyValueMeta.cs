using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

///<summary>
/// SetPropertyValue-объект. Значение свойства с множественным значением.
///</summary>
public class SetPropertyValueMeta : PropertyValueMeta
{
    public SetPropertyValueMeta
    (
        ObjectType objectType
    ) : base(objectType)
    {
        // Both attributes carry the Undefined flag, so a client can hold a value whose null flag
        // or set of values has not been loaded yet.
        IsNull = RegisterAttributeMeta("IsNull", MemberTypes.Attribute | MemberTypes.Undefined);
        Values = RegisterAttributeMeta("Values", MemberTypes.Attribute | MemberTypes.Undefined);
    }

    /// <summary>
    /// Признак, указывающий, что значение свойства типа Множество неопределено.
    /// </summary>
    public AttributeMeta IsNull { get; }

    /// <summary>
    /// Значения свойства типа Множество.
    /// </summary>
    public AttributeMeta Values { get; }
}
