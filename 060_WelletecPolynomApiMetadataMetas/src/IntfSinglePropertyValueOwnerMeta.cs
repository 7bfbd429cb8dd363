/*
 * Registers two operations, GetPropertyDefinition and AssignPropertyValueByData, both with
 * OperationOptions.None. They are stored in get-only properties assigned only in the constructor.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class IntfSinglePropertyValueOwnerMeta : InterfaceMeta {
    public IntfSinglePropertyValueOwnerMeta() {
        GetPropertyDefinition = RegisterOperationMeta(nameof(GetPropertyDefinition), OperationOptions.None);
        AssignPropertyValueByData = RegisterOperationMeta(nameof(AssignPropertyValueByData), OperationOptions.None);
    }

    public OperationMeta GetPropertyDefinition { get; }

    public OperationMeta AssignPropertyValueByData { get; }
}
