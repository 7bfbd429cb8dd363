/*
 * Registers link metadata: two attributes, one collection and four operations, each kept in a
 * get-only property. LinkedElement and OwnerGroup are registered with MemberTypes.Role rather than
 * Attribute. Every operation uses OperationOptions.None, including the two that create trees.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class IntfLinkableMeta : InterfaceMeta {
    public IntfLinkableMeta() {
        // Role is passed alone, with no Undefined flag, unlike the Attribute members in several
        // other metas.
        LinkedElement = RegisterAttributeMeta(nameof(LinkedElement), MemberTypes.Role);
        OwnerGroup = RegisterAttributeMeta(nameof(OwnerGroup), MemberTypes.Role);
        Links = RegisterCollectionMeta(nameof(Links));
        GetLinkInstanceByLink = RegisterOperationMeta(nameof(GetLinkInstanceByLink), OperationOptions.None);
        GetLinkByLinkDefinitionEnd = RegisterOperationMeta(nameof(GetLinkByLinkDefinitionEnd), OperationOptions.None);
        CreateLinkableEndsTreeByOptionsAndShowMultiplicities = RegisterOperationMeta(nameof(CreateLinkableEndsTreeByOptionsAndShowMultiplicities), OperationOptions.None);
        CreateLinksTreeByOptions = RegisterOperationMeta(nameof(CreateLinksTreeByOptions), OperationOptions.None);
    }

    public AttributeMeta LinkedElement { get; }

    public AttributeMeta OwnerGroup { get; }

    public CollectionMeta Links { get; }

    public OperationMeta GetLinkInstanceByLink { get; }

    public OperationMeta GetLinkByLinkDefinitionEnd { get; }

    public OperationMeta CreateLinkableEndsTreeByOptionsAndShowMultiplicities { get; }

    public OperationMeta CreateLinksTreeByOptions { get; }
}
