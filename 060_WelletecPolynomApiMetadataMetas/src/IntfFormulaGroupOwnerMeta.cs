using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Descriptor exposing only the FormulaGroups collection.
/// </summary>
public class IntfFormulaGroupOwnerMeta : InterfaceMeta {
    public IntfFormulaGroupOwnerMeta() {
        FormulaGroups = RegisterCollectionMeta(nameof(FormulaGroups));
    }

    public CollectionMeta FormulaGroups { get; }
}
