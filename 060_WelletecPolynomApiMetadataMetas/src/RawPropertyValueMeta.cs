/*
 * Extends PropertyValueMeta's metadata with Size, IsEmpty and Value. It also registers IsNull a
 * second time, after the base constructor has already registered it.
 */
namespace Welletec.Polynom.Api.Metadata.Metas;

using Welletec.Polynom.Api.Metadata.Base;

/// <summary>
/// MetadataClass "RawPropertyValue" - Не типизированное значение свойства.
/// </summary>
public class RawPropertyValueMeta : PropertyValueMeta
{
    
    /// <summary>
    /// Метаклассный конструктор.
    /// </summary>
    public RawPropertyValueMeta(ObjectType objectType): base(objectType)
    {
        // Attributes and roles
        Size = RegisterAttributeMeta("Size", MemberTypes.Attribute);
        IsEmpty = RegisterAttributeMeta("IsEmpty", MemberTypes.Attribute|MemberTypes.Undefined);
        IsNull = RegisterAttributeMeta("IsNull", MemberTypes.Attribute|MemberTypes.Undefined);
        Value = RegisterAttributeMeta("Value", MemberTypes.Attribute|MemberTypes.Undefined);
    }
    #region Attributes and roles
    public AttributeMeta Size { get; }
    public AttributeMeta IsEmpty { get; }
    /// <summary>
    /// The new modifier hides PropertyValueMeta.IsNull. Code holding a PropertyValueMeta reference
    /// reads the base handle, and code holding a RawPropertyValueMeta reference reads this one.
    /// </summary>
    public new AttributeMeta IsNull { get; }
    public AttributeMeta Value { get; }
    #endregion
}
