/*
 * Defines the metadata of a group object type. The MultiGroupMeta base receives fourteen interface
 * metas, and ten more are registered here with RegisterInterface. The constructor then registers
 * the group's own attributes, one collection and its operations by string name, and keeps each
 * returned meta in a get-only property. The properties have no setters, so these handles are fixed
 * once construction finishes, and callers read them instead of looking members up by name. The
 * base constructor runs before this body, so the members it registers exist before the ones added
 * here.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class GroupMeta : MultiGroupMeta
{
    /// <summary>
    /// Takes twenty-three interface metas after objectType. The base call lists its fourteen in a
    /// different order from this parameter list, so any change to either signature must keep the
    /// positions matched. intfAbleToHaveIdMeta goes to the base call and is also registered again
    /// in the body.
    /// </summary>
    public GroupMeta(ObjectType objectType, IntfLinkScopeMeta intfLinkScopeMeta, IntfPropertyOwnerScopeMeta intfPropertyOwnerScopeMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfPropertyOwnerMeta intfPropertyOwnerMeta, IntfPropertyValueOwnerMeta intfPropertyValueOwnerMeta, IntfDocumentOwnerMeta intfDocumentOwnerMeta, IntfGroupOwnerMeta intfGroupOwnerMeta, IntfBaseGroupOwnerMeta intfBaseGroupOwnerMeta, IntfApplicableApiObjectMeta intfApplicableApiObjectMeta, IntfStructureItemMeta intfStructureItemMeta, IntfReferenceEntryMeta intfReferenceEntryMeta, IntfConceptAppointerMeta intfConceptAppointerMeta, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, IntfGroupWithSecurityMeta intfGroupWithSecurityMeta, IntfStructureItemWithSecurityMeta intfStructureItemWithSecurityMeta, IntfFormulaAppointerMeta intfFormulaAppointerMeta, IntfStructureItemWithTableSettingsMeta intfStructureItemWithTableSettingsMeta, IntfAbleToHaveClassIdMeta intfAbleToHaveClassIdMeta, IntfAbleToHaveIconMeta intfAbleToHaveIconMeta, IntfLocateableApiObjectMeta intfLocateableApiObjectMeta, IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta) : base(objectType, intfReferenceEntryMeta, intfConceptAppointerMeta, intfAbleToHaveIdMeta, intfDeleteableApiObjectMeta, intfGroupWithSecurityMeta, intfStructureItemWithSecurityMeta, intfFormulaAppointerMeta, intfStructureItemWithTableSettingsMeta, intfAbleToHaveClassIdMeta, intfAbleToHaveIconMeta, intfLocateableApiObjectMeta, intfAbleToHaveChangeableNameMeta, intfAbleToHaveNameMeta, intfAbleToHaveDescriptionMeta)
    {
        // The ten interfaces not passed to the base are registered here, each under its own
        // generic type argument.
        RegisterInterface<IntfLinkScopeMeta>(intfLinkScopeMeta);
        RegisterInterface<IntfPropertyOwnerScopeMeta>(intfPropertyOwnerScopeMeta);
        RegisterInterface<IntfAbleToHaveIdMeta>(intfAbleToHaveIdMeta);
        RegisterInterface<IntfPropertyOwnerMeta>(intfPropertyOwnerMeta);
        RegisterInterface<IntfPropertyValueOwnerMeta>(intfPropertyValueOwnerMeta);
        RegisterInterface<IntfDocumentOwnerMeta>(intfDocumentOwnerMeta);
        RegisterInterface<IntfGroupOwnerMeta>(intfGroupOwnerMeta);
        RegisterInterface<IntfBaseGroupOwnerMeta>(intfBaseGroupOwnerMeta);
        RegisterInterface<IntfApplicableApiObjectMeta>(intfApplicableApiObjectMeta);
        RegisterInterface<IntfStructureItemMeta>(intfStructureItemMeta);
        // Both parent links combine MemberTypes.Attribute and MemberTypes.Undefined with bitwise
        // OR, unlike ElementFactory, which is registered as a Role.
        ParentGroup = RegisterAttributeMeta("ParentGroup", MemberTypes.Attribute | MemberTypes.Undefined);
        ParentCatalog = RegisterAttributeMeta("ParentCatalog", MemberTypes.Attribute | MemberTypes.Undefined);
        Elements = RegisterCollectionMeta("Elements");
        // Statistic, the Can checks and the two Create operations use OperationOptions.None, while
        // the Add, Remove, Move and Copy operations use OperationOptions.Unsafe.
        Statistic = RegisterOperationMeta("Statistic", OperationOptions.None);
        ElementFactory = RegisterAttributeMeta("ElementFactory", MemberTypes.Role);
        HasElementFactory = RegisterAttributeMeta("HasElementFactory", MemberTypes.Attribute);
        AddElementByElement = RegisterOperationMeta("AddElementByElement", OperationOptions.Unsafe);
        AddElementByElementAndMultiCatalogedItemId = RegisterOperationMeta("AddElementByElementAndMultiCatalogedItemId", OperationOptions.Unsafe);
        CanAddElementByElement = RegisterOperationMeta("CanAddElementByElement", OperationOptions.None);
        RemoveElementByElement = RegisterOperationMeta("RemoveElementByElement", OperationOptions.Unsafe);
        CanMoveToByGroupOwner = RegisterOperationMeta("CanMoveToByGroupOwner", OperationOptions.None);
        MoveToByGroupOwner = RegisterOperationMeta("MoveToByGroupOwner", OperationOptions.Unsafe);
        CopyToByGroupOwnerAndNameOfTheCopyAndOptions = RegisterOperationMeta("CopyToByGroupOwnerAndNameOfTheCopyAndOptions", OperationOptions.Unsafe);
        // The string passed to each Register call is the same text as the property it fills, for
        // example "Elements" for Elements, so a rename must change both.
        CreateGroupByNameAndIsEntryAndIconCodeAndIdAndStorageType = RegisterOperationMeta("CreateGroupByNameAndIsEntryAndIconCodeAndIdAndStorageType", OperationOptions.None);
        CreateElementByNameAndIdAndStorageTypeAndProtection = RegisterOperationMeta("CreateElementByNameAndIdAndStorageTypeAndProtection", OperationOptions.None);
    }

    /// <summary>
    /// Each get-only property below is assigned once in the constructor and holds the meta returned
    /// for the member of the same name.
    /// </summary>
    public AttributeMeta ParentGroup { get; }

    public AttributeMeta ParentCatalog { get; }

    public CollectionMeta Elements { get; }

    public OperationMeta Statistic { get; }

    public AttributeMeta ElementFactory { get; }

    public AttributeMeta HasElementFactory { get; }

    public OperationMeta AddElementByElement { get; }

    public OperationMeta AddElementByElementAndMultiCatalogedItemId { get; }

    public OperationMeta CanAddElementByElement { get; }

    public OperationMeta RemoveElementByElement { get; }

    public OperationMeta CanMoveToByGroupOwner { get; }

    public OperationMeta MoveToByGroupOwner { get; }

    public OperationMeta CopyToByGroupOwnerAndNameOfTheCopyAndOptions { get; }

    public OperationMeta CreateGroupByNameAndIsEntryAndIconCodeAndIdAndStorageType { get; }

    public OperationMeta CreateElementByNameAndIdAndStorageTypeAndProtection { get; }
}
