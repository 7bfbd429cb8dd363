/*
 * Registers one collection, DocumentGroups, on construction, naming it with nameof so the
 * registered string matches the property.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class IntfDocumentGroupOwnerMeta : InterfaceMeta {
    public IntfDocumentGroupOwnerMeta() {
        DocumentGroups = RegisterCollectionMeta(nameof(DocumentGroups));
    }

    public CollectionMeta DocumentGroups { get; }
}
