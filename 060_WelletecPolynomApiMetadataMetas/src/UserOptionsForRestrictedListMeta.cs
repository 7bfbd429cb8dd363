/*
 * Registers two derived attributes and one role for a restricted-list options block, and keeps
 * each descriptor in the get-only property of the same name.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class UserOptionsForRestrictedListMeta : ApiObjectMeta
{
    public UserOptionsForRestrictedListMeta(ObjectType objectType) : base(objectType)
    {
        IsEnabled = RegisterAttributeMeta(nameof(IsEnabled), MemberTypes.DerivedAttribute);
        IsMandatory = RegisterAttributeMeta(nameof(IsMandatory), MemberTypes.DerivedAttribute);
        // RestrictedList is the only member here registered as a role.
        RestrictedList = RegisterAttributeMeta(nameof(RestrictedList), MemberTypes.Role);
    }

    public AttributeMeta IsEnabled { get; }
    public AttributeMeta IsMandatory { get; }
    public AttributeMeta RestrictedList { get; }
}
