/*
 * Registers a single operation, GetDefaultLocation, with OperationOptions.None and keeps it in a
 * get-only property.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class IntfLocateableApiObjectMeta : InterfaceMeta {
    public IntfLocateableApiObjectMeta() {
        GetDefaultLocation = RegisterOperationMeta(nameof(GetDefaultLocation), OperationOptions.None);
    }

    public OperationMeta GetDefaultLocation { get; }
}
