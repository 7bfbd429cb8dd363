/*
 * Registers one collection, LinkDefGroups, named through nameof and held in a get-only property.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class IntfLinkDefGroupOwnerMeta : InterfaceMeta {
    public IntfLinkDefGroupOwnerMeta() {
        LinkDefGroups = RegisterCollectionMeta(nameof(LinkDefGroups));
    }

    public CollectionMeta LinkDefGroups { get; }
}
