/*
 * Registers one attribute, IsEntry, as MemberTypes.DerivedAttribute and keeps its AttributeMeta in
 * a get-only property.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class IntfReferenceEntryMeta : InterfaceMeta {
    public IntfReferenceEntryMeta() {
        IsEntry = RegisterAttributeMeta(nameof(IsEntry), MemberTypes.DerivedAttribute);
    }

    public AttributeMeta IsEntry { get; }
}
