using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Metadata for table settings that can be inherited along a structure.
/// </summary>
public class HierarchicalTableSettingsMeta : TableSettingsMeta
{
    public HierarchicalTableSettingsMeta(ObjectType objectType) : base(objectType)
    {
        // IsOverridden and Inherit are derived. StructureItem is the owner, and InheritedFrom is
        // the item the settings come from; both are roles.
        IsOverridden = RegisterAttributeMeta("IsOverridden", MemberTypes.DerivedAttribute);
        Inherit = RegisterAttributeMeta("Inherit", MemberTypes.DerivedAttribute);
        StructureItem = RegisterAttributeMeta("StructureItem", MemberTypes.Role);
        InheritedFrom = RegisterAttributeMeta("InheritedFrom", MemberTypes.Role);
    }

    public AttributeMeta IsOverridden { get; }

    public AttributeMeta Inherit { get; }

    public AttributeMeta StructureItem { get; }

    public AttributeMeta InheritedFrom { get; }
}
