/*
 * Registers one collection, Groups, and keeps its CollectionMeta in a get-only property.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class IntfGroupOwnerMeta : InterfaceMeta {
    public IntfGroupOwnerMeta() {
        Groups = RegisterCollectionMeta(nameof(Groups));
    }

    public CollectionMeta Groups { get; }
}
