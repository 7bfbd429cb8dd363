/*
 * Describes a group of property definitions as metadata. The constructor passes the object type
 * and five interface descriptors to BaseGroupMeta and registers three more interface descriptors
 * itself. It then registers one role, one collection and twenty-one operations by name. Each
 * Register call returns a handle, which is stored in a get-only property of the same name, so
 * callers reach a member's metadata through a typed property instead of a string. Get-only
 * auto-properties can be set only in a constructor, so these handles cannot change after
 * construction.
 */
namespace Welletec.Polynom.Api.Metadata.Metas;

using Welletec.Polynom.Api.Metadata.Base;

/// <summary>
/// MetadataClass "PropDefGroup" - группа дефиниций свойств.
/// </summary>
public class PropDefGroupMeta : BaseGroupMeta
{
    
    /// <summary>
    /// Метаклассный конструктор.
    /// </summary>
    public PropDefGroupMeta(ObjectType objectType, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, IntfPropDefGroupOwnerMeta intfPropDefGroupOwnerMeta, IntfBaseGroupOwnerMeta intfBaseGroupOwnerMeta, IntfLocateableApiObjectMeta intfLocateableApiObjectMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta): base(objectType, intfLocateableApiObjectMeta, intfAbleToHaveIdMeta, intfAbleToHaveChangeableNameMeta, intfAbleToHaveNameMeta, intfAbleToHaveDescriptionMeta)
    {
        // Interfaces
        RegisterInterface(intfDeleteableApiObjectMeta);
        // These descriptors are registered only after the base constructor has run with its own
        // five descriptors, so this object's interfaces come from two places. A new interface
        // parameter has to be routed to one of them explicitly, or it is never registered.
        RegisterInterface(intfPropDefGroupOwnerMeta);
        // Registering IntfBaseGroupOwnerMeta next to IntfPropDefGroupOwnerMeta puts the group
        // under both the specific and the general group-owner interface.
        RegisterInterface(intfBaseGroupOwnerMeta);
        
        // Attributes and roles
        ParentGroup = RegisterAttributeMeta("ParentGroup", MemberTypes.Role);
        
        // Collections
        PropertyDefinitions = RegisterCollectionMeta("PropertyDefinitions");
        
        // Operations
        CreatePropDefGroupByNameAndIdAndStorageType = RegisterOperationMeta("CreatePropDefGroupByNameAndIdAndStorageType", OperationOptions.None);
        // The name is registered from the string passed here, not from the property's identifier.
        // Every call in this file keeps the two identical, so a rename has to change both by hand.
        CreateIntegerPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType = RegisterOperationMeta("CreateIntegerPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType", OperationOptions.None);
        // The Double variant is the only create operation here whose name includes MeasureEntity.
        // It carries that on top of the name, code, description, id and storage type that the
        // other per-type create operations carry.
        CreateDoublePropertyDefinitionByNameAndCodeAndMeasureEntityAndDescriptionAndIdAndStorageType = RegisterOperationMeta("CreateDoublePropertyDefinitionByNameAndCodeAndMeasureEntityAndDescriptionAndIdAndStorageType", OperationOptions.None);
        CreateStringPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType = RegisterOperationMeta("CreateStringPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType", OperationOptions.None);
        CreateBooleanPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType = RegisterOperationMeta("CreateBooleanPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType", OperationOptions.None);
        CreateColorPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType = RegisterOperationMeta("CreateColorPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType", OperationOptions.None);
        CreateOpticPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType = RegisterOperationMeta("CreateOpticPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType", OperationOptions.None);
        CreateBinaryPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType = RegisterOperationMeta("CreateBinaryPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType", OperationOptions.None);
        CreateImagePropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType = RegisterOperationMeta("CreateImagePropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType", OperationOptions.None);
        CreateRtfPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType = RegisterOperationMeta("CreateRtfPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType", OperationOptions.None);
        CreateDateTimePropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType = RegisterOperationMeta("CreateDateTimePropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType", OperationOptions.None);
        // Enum and, on the next line, Set are the only create operations whose names include
        // Items. EnumBool, EnumDouble, EnumInt and EnumString do not.
        CreateEnumPropertyDefinitionByNameAndCodeAndDescriptionAndItemsAndIdAndStorageType = RegisterOperationMeta("CreateEnumPropertyDefinitionByNameAndCodeAndDescriptionAndItemsAndIdAndStorageType", OperationOptions.None);
        CreateSetPropertyDefinitionByNameAndCodeAndDescriptionAndItemsAndIdAndStorageType = RegisterOperationMeta("CreateSetPropertyDefinitionByNameAndCodeAndDescriptionAndItemsAndIdAndStorageType", OperationOptions.None);
        CreateGuidPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType = RegisterOperationMeta("CreateGuidPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType", OperationOptions.None);
        CreateEnumBoolPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType = RegisterOperationMeta("CreateEnumBoolPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType", OperationOptions.None);
        CreateEnumDoublePropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType = RegisterOperationMeta("CreateEnumDoublePropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType", OperationOptions.None);
        CreateEnumIntPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType = RegisterOperationMeta("CreateEnumIntPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType", OperationOptions.None);
        CreateTablePropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType = RegisterOperationMeta("CreateTablePropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType", OperationOptions.None);
        CreateEnumStringPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType = RegisterOperationMeta("CreateEnumStringPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType", OperationOptions.None);
        // MoveTo is the only operation in this class flagged OperationOptions.Unsafe. Every create
        // operation above, and the CanMoveTo check below, use OperationOptions.None.
        MoveToByDestinationGroupOwner = RegisterOperationMeta("MoveToByDestinationGroupOwner", OperationOptions.Unsafe);
        // CanMoveTo takes the same DestinationGroupOwner argument name as MoveTo. It pairs a
        // None-flagged check with the Unsafe move.
        CanMoveToByDestinationGroupOwner = RegisterOperationMeta("CanMoveToByDestinationGroupOwner", OperationOptions.None);
    }
    
    #region Attributes and roles
    /// <summary>
    /// Handle for ParentGroup, registered with MemberTypes.Role rather than as a plain attribute.
    /// </summary>
    public AttributeMeta ParentGroup { get; }
    #endregion
    
    #region Collections
    /// <summary>
    /// Handle for PropertyDefinitions, the only collection this class registers.
    /// </summary>
    public CollectionMeta PropertyDefinitions { get; }
    #endregion
    
    #region Operations
    /// <summary>
    /// The order of these declarations has no effect on registration. Registration follows the call
    /// order in the constructor.
    /// </summary>
    public OperationMeta CreatePropDefGroupByNameAndIdAndStorageType { get; }
    public OperationMeta CreateIntegerPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType { get; }
    public OperationMeta CreateDoublePropertyDefinitionByNameAndCodeAndMeasureEntityAndDescriptionAndIdAndStorageType { get; }
    public OperationMeta CreateStringPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType { get; }
    public OperationMeta CreateBooleanPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType { get; }
    public OperationMeta CreateColorPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType { get; }
    public OperationMeta CreateOpticPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType { get; }
    public OperationMeta CreateBinaryPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType { get; }
    public OperationMeta CreateImagePropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType { get; }
    public OperationMeta CreateRtfPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType { get; }
    public OperationMeta CreateDateTimePropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType { get; }
    public OperationMeta CreateEnumPropertyDefinitionByNameAndCodeAndDescriptionAndItemsAndIdAndStorageType { get; }
    public OperationMeta CreateSetPropertyDefinitionByNameAndCodeAndDescriptionAndItemsAndIdAndStorageType { get; }
    public OperationMeta CreateGuidPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType { get; }
    public OperationMeta CreateEnumBoolPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType { get; }
    public OperationMeta CreateEnumDoublePropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType { get; }
    public OperationMeta CreateEnumIntPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType { get; }
    public OperationMeta CreateTablePropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType { get; }
    public OperationMeta CreateEnumStringPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType { get; }
    public OperationMeta MoveToByDestinationGroupOwner { get; }
    public OperationMeta CanMoveToByDestinationGroupOwner { get; }
    #endregion
}
