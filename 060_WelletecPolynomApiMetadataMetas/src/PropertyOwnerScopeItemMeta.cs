namespace Welletec.Polynom.Api.Metadata.Metas;

using Welletec.Polynom.Api.Metadata.Base;

/// <summary>
/// MetadataClass "PropertyOwnerScopeItem" - элемент двойной области по владельцу свойств, инкапсулирующий владельца свойств и соответствующий ему набор свойств. Не может быть создан самостоятельно.
/// </summary>
public class PropertyOwnerScopeItemMeta : ApiObjectMeta
{
    
    /// <summary>
    /// Метаклассный конструктор.
    /// </summary>
    public PropertyOwnerScopeItemMeta(ObjectType objectType): base(objectType)
    {
        // Attributes and roles
        PropertyOwner = RegisterAttributeMeta("PropertyOwner", MemberTypes.Role);
        
        // Collections
        Properties = RegisterCollectionMeta("Properties");
    }
    #region Attributes and roles
    /// <summary>
    /// Each item pairs one property owner with that owner's properties.
    /// </summary>
    public AttributeMeta PropertyOwner { get; }
    #endregion
    
    #region Collections
    public CollectionMeta Properties { get; }
    #endregion
}
