/*
 * Registers one collection, PropDefGroups, named through nameof and kept in a get-only property.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class IntfPropDefGroupOwnerMeta : InterfaceMeta {
    public IntfPropDefGroupOwnerMeta() {
        PropDefGroups = RegisterCollectionMeta(nameof(PropDefGroups));
    }

    public CollectionMeta PropDefGroups { get; }
}
