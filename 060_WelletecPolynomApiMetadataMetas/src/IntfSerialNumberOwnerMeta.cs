/*
 * Registers a SerialNumbers attribute with MemberTypes.Role and one operation with
 * OperationOptions.None, and keeps each in a get-only property.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class IntfSerialNumberOwnerMeta : InterfaceMeta {
    public IntfSerialNumberOwnerMeta() {
        SerialNumbers = RegisterAttributeMeta(nameof(SerialNumbers), MemberTypes.Role);
        // The four-part operation name is split over lines but is still passed whole through
        // nameof.
        DirectSetSerialNumbersByVaultNumberAndReferenceNumberAndCatalogNumberAndGroupNumber = RegisterOperationMeta(
            nameof(DirectSetSerialNumbersByVaultNumberAndReferenceNumberAndCatalogNumberAndGroupNumber), OperationOptions.None
        );
    }

    public AttributeMeta SerialNumbers { get; }

    public OperationMeta DirectSetSerialNumbersByVaultNumberAndReferenceNumberAndCatalogNumberAndGroupNumber { get; }
}
