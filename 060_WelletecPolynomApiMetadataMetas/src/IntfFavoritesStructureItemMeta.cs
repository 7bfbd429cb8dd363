/*
 * Registers the favorites metadata of a structure item: two collections, one attribute and five
 * operations, each stored in a get-only property. BelongsToCurrentUser is registered as
 * MemberTypes.DerivedAttribute. The three operations that add or remove favorites are flagged
 * OperationOptions.Unsafe. Creating a group and the here-or-below check use None.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class IntfFavoritesStructureItemMeta : InterfaceMeta {
    public IntfFavoritesStructureItemMeta() {
        FavoritesGroups = RegisterCollectionMeta(nameof(FavoritesGroups));
        // MemberTypes.DerivedAttribute is passed alone here, with no Undefined flag added, unlike
        // the Attribute-typed members in several other metas.
        BelongsToCurrentUser = RegisterAttributeMeta(nameof(BelongsToCurrentUser), MemberTypes.DerivedAttribute);
        Favorites = RegisterCollectionMeta(nameof(Favorites));
        CreateFavoritesGroupByNameAndId = RegisterOperationMeta(nameof(CreateFavoritesGroupByNameAndId), OperationOptions.None);
        AddFavoriteByAbleToBeFavorite = RegisterOperationMeta(nameof(AddFavoriteByAbleToBeFavorite), OperationOptions.Unsafe);
        RemoveFavoriteByAbleToBeFavorite = RegisterOperationMeta(nameof(RemoveFavoriteByAbleToBeFavorite), OperationOptions.Unsafe);
        IsThereFavoriteHereOrBelowByAbleToBeFavorite = RegisterOperationMeta(nameof(IsThereFavoriteHereOrBelowByAbleToBeFavorite), OperationOptions.None);
        RemoveFavoriteHereOrBelowByAbleToBeFavorite = RegisterOperationMeta(nameof(RemoveFavoriteHereOrBelowByAbleToBeFavorite), OperationOptions.Unsafe);
    }

    public CollectionMeta FavoritesGroups { get; }

    public AttributeMeta BelongsToCurrentUser { get; }

    public CollectionMeta Favorites { get; }

    public OperationMeta CreateFavoritesGroupByNameAndId { get; }

    public OperationMeta AddFavoriteByAbleToBeFavorite { get; }

    public OperationMeta RemoveFavoriteByAbleToBeFavorite { get; }

    public OperationMeta IsThereFavoriteHereOrBelowByAbleToBeFavorite { get; }

    public OperationMeta RemoveFavoriteHereOrBelowByAbleToBeFavorite { get; }
}
