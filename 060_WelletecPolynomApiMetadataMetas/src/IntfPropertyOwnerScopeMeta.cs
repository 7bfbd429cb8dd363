/*
 * Registers eight operations for a property owner scope and no collections or attributes. Each
 * uses OperationOptions.None and is kept in a get-only property. Three take another scope and are
 * named after except, intersect and union. One combines a scope with options. The rest enumerate,
 * convert, test containment or list items.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class IntfPropertyOwnerScopeMeta : InterfaceMeta {
    public IntfPropertyOwnerScopeMeta() {
        ExceptByScope = RegisterOperationMeta(nameof(ExceptByScope), OperationOptions.None);
        IntersectByScope = RegisterOperationMeta(nameof(IntersectByScope), OperationOptions.None);
        UnionByScope = RegisterOperationMeta(nameof(UnionByScope), OperationOptions.None);
        LinkedWithByScopeAndOptions = RegisterOperationMeta(nameof(LinkedWithByScopeAndOptions), OperationOptions.None);
        // The WithTypesT suffix is passed as it stands, because nameof on the property yields the
        // name verbatim; GetPropertyOwnerScopeItemsWithTypesTBySimplify below does the same.
        GetEnumerableWithTypesT = RegisterOperationMeta(nameof(GetEnumerableWithTypesT), OperationOptions.None);
        ToCollectionWithTypesT = RegisterOperationMeta(nameof(ToCollectionWithTypesT), OperationOptions.None);
        ContainsByPropertyOwner = RegisterOperationMeta(nameof(ContainsByPropertyOwner), OperationOptions.None);
        GetPropertyOwnerScopeItemsWithTypesTBySimplify = RegisterOperationMeta(nameof(GetPropertyOwnerScopeItemsWithTypesTBySimplify), OperationOptions.None);
    }

    public OperationMeta ExceptByScope { get; }

    public OperationMeta IntersectByScope { get; }

    public OperationMeta UnionByScope { get; }

    public OperationMeta LinkedWithByScopeAndOptions { get; }

    public OperationMeta GetEnumerableWithTypesT { get; }

    public OperationMeta ToCollectionWithTypesT { get; }

    public OperationMeta ContainsByPropertyOwner { get; }

    public OperationMeta GetPropertyOwnerScopeItemsWithTypesTBySimplify { get; }
}
