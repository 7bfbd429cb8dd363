/*
 * Gives one IAbleToBeFavorite object its favorites members and moves it between favorites groups.
 * The calculated IsInFavorites flag is true when any group holding the object belongs to the
 * current user. MoveTo asks CanMoveTo first, then takes the object out of all such groups and adds
 * it to the target.
 */
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites;

public class AbleToBeFavoriteBehavior : IAbleToBeFavoriteBehavior
{
    public AbleToBeFavoriteBehavior(IAbleToBeFavorite ableToBeFavorite, IMembersFactory membersFactory)
    {
        _ableToBeFavorite = ableToBeFavorite;
        _membersFactory = membersFactory;
    }

    public IStoredCollectionMember<IFavoritesStructureItem> CreateOwnerFavoritesGroupsMember()
    {
        // The weak-reference field is passed by ref, so the factory can assign it; nothing else
        // here writes it.
        return _membersFactory.EnsureStoredCollectionMember(ref _member,
            _ableToBeFavorite.Data.FavoritesStructureItem, _ableToBeFavorite, "OwnerFavoritesStructureItem");
    }

    public ICalculatedMember<bool> CreateIsInFavoritesMember()
    {
        return _membersFactory.CreateCalculatedMember(_ableToBeFavorite,
            () => _ableToBeFavorite.OwnerFavoritesStructureItem.Any(group => group.BelongsToCurrentUser), "IsInFavorites",
            () => _ableToBeFavorite.OwnerFavoritesStructureItem);
    }

    public void MoveTo(IFavoritesStructureItem favoritesStructureItem)
    {
        if (!CanMoveTo(favoritesStructureItem))
        {
            return;
        }

        foreach (var group in _ableToBeFavorite.OwnerFavoritesStructureItem.Where(group => group.BelongsToCurrentUser))
        {
            group.RemoveFavorite(_ableToBeFavorite);
        }

        favoritesStructureItem.AddFavorite(_ableToBeFavorite);
    }

    public bool CanMoveTo(IFavoritesStructureItem favoritesStructureItem)
    {
        // A target that belongs to another user, or that already holds the object, is refused, so
        // moving the object into its own group changes nothing.
        if (favoritesStructureItem.BelongsToCurrentUser && !favoritesStructureItem.Favorites.Contains(_ableToBeFavorite))
        {
            return true;
        }

        return false;
    }

    private readonly IAbleToBeFavorite _ableToBeFavorite;
    private readonly IMembersFactory _membersFactory;
    private System.WeakReference<IStoredCollectionMember<IFavoritesStructureItem>> _member;
}
