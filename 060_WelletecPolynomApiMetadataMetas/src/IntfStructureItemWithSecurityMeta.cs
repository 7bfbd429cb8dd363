/*
 * Registers one Security attribute, typed Attribute combined with Undefined, in the same way
 * IntfGroupWithSecurityMeta registers its own.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class IntfStructureItemWithSecurityMeta : InterfaceMeta {
    public IntfStructureItemWithSecurityMeta() {
        Security = RegisterAttributeMeta(nameof(Security), MemberTypes.Attribute | MemberTypes.Undefined);
    }

    public AttributeMeta Security { get; }
}
