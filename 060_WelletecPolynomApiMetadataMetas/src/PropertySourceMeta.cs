/*
 * Describes the PropertySource object as metadata. The constructor passes the object type to
 * ApiObjectMeta and registers two interface descriptors. It then registers four roles, one
 * attribute and five operations, all five flagged OperationOptions.None. Each handle is kept in a
 * get-only property whose name matches its registration string.
 */
namespace Welletec.Polynom.Api.Metadata.Metas;

using Welletec.Polynom.Api.Metadata.Base;

/// <summary>
/// MetadataClass "PropertySource" - Термальный элемент, описывающий связь контракта, вышележащего определения свойства и нижележащего определения для свойства.
/// </summary>
public class PropertySourceMeta : ApiObjectMeta
{
    
    /// <summary>
    /// Метаклассный конструктор.
    /// </summary>
    public PropertySourceMeta(ObjectType objectType, IntfAbsoluteCodeableApiObjectMeta intfAbsoluteCodeableApiObjectMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta): base(objectType)
    {
        // Interfaces
        RegisterInterface(intfAbsoluteCodeableApiObjectMeta);
        RegisterInterface(intfAbleToHaveIdMeta);
        
        // Attributes and roles
        Definition = RegisterAttributeMeta("Definition", MemberTypes.Role);
        // Definition, OwnerContract, LinkDefinitionEnd and LinkedConceptPropertySource are each
        // registered as MemberTypes.Role. The similar members in PropertyMeta use RoleDefault
        // instead.
        OwnerContract = RegisterAttributeMeta("OwnerContract", MemberTypes.Role);
        LinkDefinitionEnd = RegisterAttributeMeta("LinkDefinitionEnd", MemberTypes.Role);
        LinkedConceptPropertySource = RegisterAttributeMeta("LinkedConceptPropertySource", MemberTypes.Role);
        // IsLinked is registered as an Attribute with the Undefined flag. PropertyMeta registers a
        // member of the same name as DerivedAttribute.
        IsLinked = RegisterAttributeMeta("IsLinked", MemberTypes.Attribute|MemberTypes.Undefined);
        
        // Operations
        GetPropertyDefinition = RegisterOperationMeta("GetPropertyDefinition", OperationOptions.None);
        GetContractPropertySourceByContract = RegisterOperationMeta("GetContractPropertySourceByContract", OperationOptions.None);
        // Two of the three Update names pair LinkDefinitionEnd with either
        // LinkedConceptPropertySource or PropertyDefinition. The third names PropertyDefinition
        // alone. All three are flagged None.
        UpdateByLinkDefinitionEndAndLinkedConceptPropertySource = RegisterOperationMeta("UpdateByLinkDefinitionEndAndLinkedConceptPropertySource", OperationOptions.None);
        UpdateByLinkDefinitionEndAndPropertyDefinition = RegisterOperationMeta("UpdateByLinkDefinitionEndAndPropertyDefinition", OperationOptions.None);
        UpdateByPropertyDefinition = RegisterOperationMeta("UpdateByPropertyDefinition", OperationOptions.None);
    }
    #region Attributes and roles
    public AttributeMeta Definition { get; }
    public AttributeMeta OwnerContract { get; }
    public AttributeMeta LinkDefinitionEnd { get; }
    public AttributeMeta LinkedConceptPropertySource { get; }
    public AttributeMeta IsLinked { get; }
    #endregion
    
    #region Operations
    public OperationMeta GetPropertyDefinition { get; }
    public OperationMeta GetContractPropertySourceByContract { get; }
    public OperationMeta UpdateByLinkDefinitionEndAndLinkedConceptPropertySource { get; }
    public OperationMeta UpdateByLinkDefinitionEndAndPropertyDefinition { get; }
    public OperationMeta UpdateByPropertyDefinition { get; }
    #endregion
}
