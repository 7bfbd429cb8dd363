using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Interface metadata whose one member, Security, is registered as an attribute flagged both
/// Attribute and Undefined.
/// </summary>
public class IntfCatalogWithSecurityMeta : InterfaceMeta, IInterfaceMeta
{
    public IntfCatalogWithSecurityMeta()
    {
        Security = RegisterAttributeMeta("Security", MemberTypes.Attribute | MemberTypes.Undefined);
    }

    public AttributeMeta Security { get; }
}
