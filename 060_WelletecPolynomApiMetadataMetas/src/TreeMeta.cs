/*
 * Describes the members of a tree object. The constructor registers one role, three plain
 * attributes and seven operations with the ApiObjectMeta base. It keeps each returned descriptor
 * in a get-only property, so callers read descriptors from the instance rather than looking them
 * up by name. Every name comes from nameof, so the registered name always equals the property
 * name, and renaming a property renames the registered member.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class TreeMeta : ApiObjectMeta
{
    public TreeMeta(ObjectType objectType) : base(objectType)
    {
        // RootNode is the only member registered as a role; the three filter members below are
        // registered without an explicit member kind.
        RootNode = RegisterAttributeMeta(nameof(RootNode), MemberTypes.Role);
        IsFiltered = RegisterAttributeMeta(nameof(IsFiltered));
        FilterString = RegisterAttributeMeta(nameof(FilterString));
        FilterOptions = RegisterAttributeMeta(nameof(FilterOptions));
        // Every tree operation is registered with OperationOptions.None.
        FilterByFilterStringAndOptions = RegisterOperationMeta(nameof(FilterByFilterStringAndOptions), OperationOptions.None);
        ClearFilter = RegisterOperationMeta(nameof(ClearFilter), OperationOptions.None);
        GetAvailableTreeFilterOptions = RegisterOperationMeta(nameof(GetAvailableTreeFilterOptions), OperationOptions.None);
        FindNodeByLocation = RegisterOperationMeta(nameof(FindNodeByLocation), OperationOptions.None);
        FindNodeRecursiveByApiObject = RegisterOperationMeta(nameof(FindNodeRecursiveByApiObject), OperationOptions.None);
        GetNextFilterSuitableTreeNodeByTreeNode = RegisterOperationMeta(nameof(GetNextFilterSuitableTreeNodeByTreeNode), OperationOptions.None);
        GetPreviousFilterSuitableTreeNodeByTreeNode = RegisterOperationMeta(nameof(GetPreviousFilterSuitableTreeNodeByTreeNode), OperationOptions.None);
    }

    public AttributeMeta RootNode { get; }
    public AttributeMeta IsFiltered { get; }
    public AttributeMeta FilterString { get; }
    public AttributeMeta FilterOptions { get; }
    public OperationMeta FilterByFilterStringAndOptions { get; }
    public OperationMeta ClearFilter { get; }
    public OperationMeta GetAvailableTreeFilterOptions { get; }
    public OperationMeta FindNodeByLocation { get; }
    public OperationMeta FindNodeRecursiveByApiObject { get; }
    public OperationMeta GetNextFilterSuitableTreeNodeByTreeNode { get; }
    public OperationMeta GetPreviousFilterSuitableTreeNodeByTreeNode { get; }
}
