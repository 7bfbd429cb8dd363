/*
 * Registers a Files collection and one file-creation operation with OperationOptions.None, and
 * keeps each in a get-only property under the name it was registered with.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class IntfFilesOwnerMeta : InterfaceMeta {
    public IntfFilesOwnerMeta() {
        Files = RegisterCollectionMeta(nameof(Files));
        CreateFileByNameAndBodyAndId = RegisterOperationMeta(nameof(CreateFileByNameAndBodyAndId), OperationOptions.None);
    }

    public CollectionMeta Files { get; }

    public OperationMeta CreateFileByNameAndBodyAndId { get; }
}
