/*
 * Describes a reference object as metadata. The constructor passes only the object type to
 * ApiObjectMeta and registers nine interface descriptors itself. It then registers two
 * collections, three roles and four operations, keeping each handle in a get-only property. Unlike
 * the other metas here, it registers collections before attributes. The property regions list
 * attributes first, which has no effect on registration order.
 */
namespace Welletec.Polynom.Api.Metadata.Metas;

using Welletec.Polynom.Api.Metadata.Base;

/// <summary>
/// MetadataClass "Reference" - ссылка на справочник.
/// </summary>
public class ReferenceMeta : ApiObjectMeta
{
    
    /// <summary>
    /// Метаклассный конструктор.
    /// </summary>
    public ReferenceMeta(ObjectType objectType, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, IntfPropertyOwnerScopeMeta intfPropertyOwnerScopeMeta, IntfLocateableApiObjectMeta intfLocateableApiObjectMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, IntfAbleToHaveIconMeta intfAbleToHaveIconMeta, IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta, IntfStructureItemMeta intfStructureItemMeta): base(objectType)
    {
        // Interfaces
        RegisterInterface(intfDeleteableApiObjectMeta);
        RegisterInterface(intfPropertyOwnerScopeMeta);
        RegisterInterface(intfLocateableApiObjectMeta);
        RegisterInterface(intfAbleToHaveIdMeta);
        RegisterInterface(intfAbleToHaveChangeableNameMeta);
        RegisterInterface(intfAbleToHaveNameMeta);
        RegisterInterface(intfAbleToHaveIconMeta);
        RegisterInterface(intfAbleToHaveDescriptionMeta);
        // IntfStructureItemMeta is both the last parameter and the last interface registered.
        // Adding a descriptor means extending the parameter list and this sequence together.
        RegisterInterface(intfStructureItemMeta);
        
        // Collections
        Entries = RegisterCollectionMeta("Entries");
        Catalogs = RegisterCollectionMeta("Catalogs");
        
        // Attributes and roles
        DocumentCatalog = RegisterAttributeMeta("DocumentCatalog", MemberTypes.Role);
        Security = RegisterAttributeMeta("Security", MemberTypes.Role);
        ViewpointCatalog = RegisterAttributeMeta("ViewpointCatalog", MemberTypes.Role);
        
        // Operations
        AddEntryByEntry = RegisterOperationMeta("AddEntryByEntry", OperationOptions.Unsafe);
        // Adding and removing entries are both flagged Unsafe, as is
        // CopyByNameOfTheCopyAndOptions.
        // CreateCatalogByNameAndIconCodeAndIsEntryAndIdAndStorageType uses OperationOptions.None.
        RemoveEntryByEntry = RegisterOperationMeta("RemoveEntryByEntry", OperationOptions.Unsafe);
        CreateCatalogByNameAndIconCodeAndIsEntryAndIdAndStorageType = RegisterOperationMeta("CreateCatalogByNameAndIconCodeAndIsEntryAndIdAndStorageType", OperationOptions.None);
        CopyByNameOfTheCopyAndOptions = RegisterOperationMeta("CopyByNameOfTheCopyAndOptions", OperationOptions.Unsafe);
    }
    #region Attributes and roles
    public AttributeMeta DocumentCatalog { get; }
    public AttributeMeta Security { get; }
    public AttributeMeta ViewpointCatalog { get; }
    #endregion
    
    #region Collections
    /// <summary>
    /// Entries and Catalogs hold the handles for the two collections, which the constructor
    /// registers before any attribute.
    /// </summary>
    public CollectionMeta Entries { get; }
    public CollectionMeta Catalogs { get; }
    #endregion
    
    #region Operations
    public OperationMeta AddEntryByEntry { get; }
    public OperationMeta RemoveEntryByEntry { get; }
    public OperationMeta CreateCatalogByNameAndIconCodeAndIsEntryAndIdAndStorageType { get; }
    public OperationMeta CopyByNameOfTheCopyAndOptions { get; }
    #endregion
}
