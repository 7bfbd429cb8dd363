using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Interface metadata with a derived IsInFavorites attribute plus a check and a move operation for
/// a target structure item. The move is registered as Unsafe and the check uses None.
/// </summary>
public class IntfAbleToBeFavoriteMeta : InterfaceMeta, IInterfaceMeta
{
    public IntfAbleToBeFavoriteMeta()
    {
        IsInFavorites = RegisterAttributeMeta("IsInFavorites", MemberTypes.DerivedAttribute);
        MoveToByTargetStructureItem = RegisterOperationMeta("MoveToByTargetStructureItem", OperationOptions.Unsafe);
        CanMoveToByTargetStructureItem = RegisterOperationMeta("CanMoveToByTargetStructureItem", OperationOptions.None);
    }

    public AttributeMeta IsInFavorites { get; }

    public OperationMeta MoveToByTargetStructureItem { get; }

    public OperationMeta CanMoveToByTargetStructureItem { get; }
}
