/*
 * Describes the members of a tree node. The constructor registers a Children collection, three
 * RoleDefault references, three plain attributes and three operations, and stores each descriptor
 * in the get-only property of the same name.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class TreeNodeMeta : ApiObjectMeta
{
    public TreeNodeMeta(ObjectType objectType) : base(objectType)
    {
        Children = RegisterCollectionMeta(nameof(Children));
        // Parent, Tree and NodeObject use MemberTypes.RoleDefault, while TreeMeta registers its
        // RootNode with MemberTypes.Role.
        Parent = RegisterAttributeMeta(nameof(Parent), MemberTypes.RoleDefault);
        Tree = RegisterAttributeMeta(nameof(Tree), MemberTypes.RoleDefault);
        DisplayName = RegisterAttributeMeta(nameof(DisplayName));
        IconCode = RegisterAttributeMeta(nameof(IconCode));
        NodeObject = RegisterAttributeMeta(nameof(NodeObject), MemberTypes.RoleDefault);
        Location = RegisterAttributeMeta(nameof(Location));
        GetIndex = RegisterOperationMeta(nameof(GetIndex), OperationOptions.None);
        FindNodeByApiObject = RegisterOperationMeta(nameof(FindNodeByApiObject), OperationOptions.None);
        // TreeMeta registers an operation under this same name, and each meta instance keeps its
        // own descriptor for it.
        FindNodeRecursiveByApiObject = RegisterOperationMeta(nameof(FindNodeRecursiveByApiObject), OperationOptions.None);
    }

    public CollectionMeta Children { get; }
    public AttributeMeta Parent { get; }
    public AttributeMeta Tree { get; }
    public AttributeMeta DisplayName { get; }
    public AttributeMeta IconCode { get; }
    public AttributeMeta NodeObject { get; }
    public AttributeMeta Location { get; }
    public OperationMeta GetIndex { get; }
    public OperationMeta FindNodeByApiObject { get; }
    public OperationMeta FindNodeRecursiveByApiObject { get; }
}
