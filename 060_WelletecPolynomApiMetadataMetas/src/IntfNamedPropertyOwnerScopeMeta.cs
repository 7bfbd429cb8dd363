/*
 * Registers one Name attribute with MemberTypes.Attribute alone, without the Undefined flag that
 * several other attribute registrations add.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class IntfNamedPropertyOwnerScopeMeta : InterfaceMeta {
    public IntfNamedPropertyOwnerScopeMeta() {
        Name = RegisterAttributeMeta(nameof(Name), MemberTypes.Attribute);
    }

    public AttributeMeta Name { get; }
}
