using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Interface metadata with one member, Container, registered as a Role rather than an attribute and
/// kept in a get-only property.
/// </summary>
public class IntfAccountableSecurityElementsContainerOwnerMeta : InterfaceMeta, IInterfaceMeta
{
    public IntfAccountableSecurityElementsContainerOwnerMeta()
    {
        Container = RegisterAttributeMeta("Container", MemberTypes.Role);
    }

    public AttributeMeta Container { get; }
}
