/*
 * Registers two collections, ParentGroups and RestrictedListItems, and one operation,
 * IsInRestrictedListByRestrictedList, with OperationOptions.None. Each result is kept in a
 * get-only property that is set only here.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class IntfGroupPropertyOwnerMeta : InterfaceMeta {
    public IntfGroupPropertyOwnerMeta() {
        ParentGroups = RegisterCollectionMeta(nameof(ParentGroups));
        RestrictedListItems = RegisterCollectionMeta(nameof(RestrictedListItems));
        IsInRestrictedListByRestrictedList = RegisterOperationMeta(nameof(IsInRestrictedListByRestrictedList), OperationOptions.None);
    }

    public CollectionMeta ParentGroups { get; }

    public CollectionMeta RestrictedListItems { get; }

    public OperationMeta IsInRestrictedListByRestrictedList { get; }
}
