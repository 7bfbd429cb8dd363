namespace Welletec.Polynom.Api.Metadata.Metas;

using Welletec.Polynom.Api.Metadata.Base;

/// <summary>
/// MetadataClass "PropertyValue" - Абстрактный тип контейнера значения свойства.<br/>
/// По значению свойства есть различные типы, сильнотипизированные, которые наследят от данного типа, расширяя тип конкретных значений.
/// </summary>
public class PropertyValueMeta : ApiObjectMeta
{
    
    /// <summary>
    /// Метаклассный конструктор.
    /// </summary>
    public PropertyValueMeta(ObjectType objectType): base(objectType)
    {
        // Attributes and roles
        Id = RegisterAttributeMeta("Id", MemberTypes.Derived);
        // Type, IsNull and Definition are flagged Undefined; subclasses may redeclare them, as the
        // raw value does with IsNull.
        Type = RegisterAttributeMeta("Type", MemberTypes.Attribute|MemberTypes.Undefined);
        IsNull = RegisterAttributeMeta("IsNull", MemberTypes.Attribute|MemberTypes.Undefined);
        Definition = RegisterAttributeMeta("Definition", MemberTypes.Attribute|MemberTypes.Undefined);
        
        // Operations
        ToValueData = RegisterOperationMeta("ToValueData", OperationOptions.None);
        // Compares with another value; ToValueData gives the untyped data form.
        SameAsByOther = RegisterOperationMeta("SameAsByOther", OperationOptions.None);
    }
    #region Attributes and roles
    public AttributeMeta Id { get; }
    public AttributeMeta Type { get; }
    public AttributeMeta IsNull { get; }
    public AttributeMeta Definition { get; }
    #endregion
    
    #region Operations
    public OperationMeta ToValueData { get; }
    public OperationMeta SameAsByOther { get; }
    #endregion
}
