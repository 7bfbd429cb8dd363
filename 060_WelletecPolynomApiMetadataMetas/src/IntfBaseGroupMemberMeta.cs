using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Interface metadata whose only member, OwnerBaseGroup, is registered as a Role in the
/// parameterless constructor.
/// </summary>
public class IntfBaseGroupMemberMeta : InterfaceMeta, IInterfaceMeta
{
    public IntfBaseGroupMemberMeta()
    {
        OwnerBaseGroup = RegisterAttributeMeta("OwnerBaseGroup", MemberTypes.Role);
    }

    public AttributeMeta OwnerBaseGroup { get; }
}
