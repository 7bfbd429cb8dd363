/*
 * Describes an API object type holding one collection, UserOptionsForRestrictedLists, and two
 * attributes, IsSuitableForAllRestrictedLists and IsWithoutAllRestrictedLists, each stored in a
 * get-only property.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;
public class RestrictedListUserOptionsMeta : ApiObjectMeta
{
    public RestrictedListUserOptionsMeta(ObjectType objectType) : base(objectType)
    {
        UserOptionsForRestrictedLists = RegisterCollectionMeta("UserOptionsForRestrictedLists");
        // The two attributes are registered independently, and this constructor holds no rule
        // tying their values together.
        IsSuitableForAllRestrictedLists = RegisterAttributeMeta("IsSuitableForAllRestrictedLists", MemberTypes.Attribute);
        IsWithoutAllRestrictedLists = RegisterAttributeMeta("IsWithoutAllRestrictedLists", MemberTypes.Attribute);
    }
    public CollectionMeta UserOptionsForRestrictedLists { get; }
    public AttributeMeta IsSuitableForAllRestrictedLists { get; }
    public AttributeMeta IsWithoutAllRestrictedLists { get; }
}
