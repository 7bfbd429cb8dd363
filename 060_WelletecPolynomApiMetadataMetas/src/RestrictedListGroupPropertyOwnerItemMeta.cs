/*
 * Describes an API object type whose three members, RestrictedList, GroupPropertyOwner and Value,
 * are all registered as plain attributes. The descriptors are kept in get-only properties that are
 * set once in the constructor.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;
public class RestrictedListGroupPropertyOwnerItemMeta : ApiObjectMeta
{
    public RestrictedListGroupPropertyOwnerItemMeta(ObjectType objectType) : base(objectType)
    {
        RestrictedList = RegisterAttributeMeta("RestrictedList", MemberTypes.Attribute);
        GroupPropertyOwner = RegisterAttributeMeta("GroupPropertyOwner", MemberTypes.Attribute);
        Value = RegisterAttributeMeta("Value", MemberTypes.Attribute);
    }
    public AttributeMeta RestrictedList { get; }
    public AttributeMeta GroupPropertyOwner { get; }
    public AttributeMeta Value { get; }
}
