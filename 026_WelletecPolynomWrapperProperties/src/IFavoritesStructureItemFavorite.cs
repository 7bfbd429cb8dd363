/*
 * Declares an object that pairs a favoritable item with a favorites-structure item, both as
 * settable references.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties
{
    public interface IFavoritesStructureItemFavorite : ICoreObject
    {
        IAbleToBeFavoriteData Favorite {get; set;}

        IFavoritesStructureItemData FavoritesStructureItem {get; set;}

    }
}
