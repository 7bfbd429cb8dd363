/*
 * Registers one Numerator attribute whose MemberTypes.Attribute is combined with Undefined by
 * bitwise OR, and holds it in a get-only property.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class IntfNumeratorOwnerMeta : InterfaceMeta {
    public IntfNumeratorOwnerMeta() {
        Numerator = RegisterAttributeMeta(nameof(Numerator), MemberTypes.Attribute | MemberTypes.Undefined);
    }

    public AttributeMeta Numerator { get; }
}
