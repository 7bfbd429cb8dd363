/*
 * Exposes metadata for a single Delete operation, created in the constructor and held in a
 * get-only property.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class IntfDeleteableApiObjectMeta : InterfaceMeta {
    public IntfDeleteableApiObjectMeta() {
        // Delete is registered with OperationOptions.Unsafe.
        Delete = RegisterOperationMeta(nameof(Delete), OperationOptions.Unsafe);
    }

    public OperationMeta Delete { get; }
}
