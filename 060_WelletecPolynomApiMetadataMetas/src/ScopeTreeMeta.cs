/*
 * Extends TreeMeta with three members: LinkDefinitionEnd registered as a Role, and Options and
 * Kind as plain attributes, each held in a get-only property.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;
public class ScopeTreeMeta : TreeMeta
{
    public ScopeTreeMeta(ObjectType objectType) : base(objectType)
    {
        LinkDefinitionEnd = RegisterAttributeMeta("LinkDefinitionEnd", MemberTypes.Role);
        Options = RegisterAttributeMeta("Options", MemberTypes.Attribute);
        Kind = RegisterAttributeMeta("Kind", MemberTypes.Attribute);
    }
    public AttributeMeta LinkDefinitionEnd { get; }
    public AttributeMeta Options { get; }
    public AttributeMeta Kind { get; }
}
