/*
 * Registers a single Security attribute whose member type combines Attribute and Undefined by
 * bitwise OR.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class IntfGroupWithSecurityMeta : InterfaceMeta {
    public IntfGroupWithSecurityMeta() {
        Security = RegisterAttributeMeta(nameof(Security), MemberTypes.Attribute | MemberTypes.Undefined);
    }

    public AttributeMeta Security { get; }
}
