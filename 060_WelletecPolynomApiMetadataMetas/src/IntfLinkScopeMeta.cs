/*
 * Registers one collection, LinkDefinitionEnds, named through nameof and stored in a get-only
 * property.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class IntfLinkScopeMeta : InterfaceMeta {
    public IntfLinkScopeMeta() {
        LinkDefinitionEnds = RegisterCollectionMeta(nameof(LinkDefinitionEnds));
    }

    public CollectionMeta LinkDefinitionEnds { get; }
}
