/*
 * Describes an API object type with three members. Role is registered with MemberTypes.Role, while
 * Value and RestrictedList are registered as plain attributes.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;
public class RestrictedListRoleMeta : ApiObjectMeta
{
    public RestrictedListRoleMeta(ObjectType objectType) : base(objectType)
    {
        Value = RegisterAttributeMeta("Value", MemberTypes.Attribute);
        Role = RegisterAttributeMeta("Role", MemberTypes.Role);
        RestrictedList = RegisterAttributeMeta("RestrictedList", MemberTypes.Attribute);
    }
    public AttributeMeta Value { get; }
    public AttributeMeta Role { get; }
    public AttributeMeta RestrictedList { get; }
}
