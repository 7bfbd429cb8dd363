/*
 * Registers two document collections and two operations, link and unlink, in the constructor and
 * keeps each result in a get-only property. Both operations carry OperationOptions.Unsafe.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class IntfDocumentOwnerMeta : InterfaceMeta {
    public IntfDocumentOwnerMeta() {
        // AllDocuments and Documents are separate registrations, each with its own CollectionMeta.
        AllDocuments = RegisterCollectionMeta(nameof(AllDocuments));
        Documents = RegisterCollectionMeta(nameof(Documents));
        LinkDocumentByDocument = RegisterOperationMeta(nameof(LinkDocumentByDocument), OperationOptions.Unsafe);
        UnlinkDocumentByDocument = RegisterOperationMeta(nameof(UnlinkDocumentByDocument), OperationOptions.Unsafe);
    }

    public CollectionMeta AllDocuments { get; }

    public CollectionMeta Documents { get; }

    public OperationMeta LinkDocumentByDocument { get; }

    public OperationMeta UnlinkDocumentByDocument { get; }
}
