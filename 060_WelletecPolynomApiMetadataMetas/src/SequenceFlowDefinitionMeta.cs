/*
 * Extends BusinessProcessItemDefinitionMeta with two attributes, CommandName and CommandIconCode.
 * Both are registered as Attribute combined with Undefined and kept in get-only properties.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;
public class SequenceFlowDefinitionMeta : BusinessProcessItemDefinitionMeta
{
    public SequenceFlowDefinitionMeta(ObjectType objectType) : base(objectType)
    {
        CommandName = RegisterAttributeMeta("CommandName", MemberTypes.Attribute | MemberTypes.Undefined);
        CommandIconCode = RegisterAttributeMeta("CommandIconCode", MemberTypes.Attribute | MemberTypes.Undefined);
    }
    public AttributeMeta CommandName { get; }
    public AttributeMeta CommandIconCode { get; }
}
