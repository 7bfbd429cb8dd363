/*
 * Declares a node of the favorites structure that holds favorites groups and favorites, and
 * reports whether it belongs to the current user. The add and remove methods report their outcome
 * as a bool. The HereOrBelow methods search or remove at this node and at every node beneath it.
 */
namespace Welletec.Polynom.Api;

public interface IFavoritesStructureItem : IBaseGroupOwner
{
    IApiReadOnlyCollection<IFavoritesGroup> FavoritesGroups { get; }
    bool BelongsToCurrentUser { get; }
    IApiReadOnlyCollection<IAbleToBeFavorite> Favorites { get; }
    IFavoritesGroup CreateFavoritesGroup(string name, Guid? id = null);
    bool AddFavorite(IAbleToBeFavorite ableToBeFavorite);
    bool RemoveFavorite(IAbleToBeFavorite ableToBeFavorite);
    bool IsThereFavoriteHereOrBelow(IAbleToBeFavorite ableToBeFavorite);
    bool RemoveFavoriteHereOrBelow(IAbleToBeFavorite ableToBeFavorite);
}
