/*
 * Declares a structure item that gathers IAbleToBeFavoriteData objects through link objects.
 * Favorite lists those objects, and FavoritesStructureItemFavorite holds the link objects
 * themselves. Ensure, Get and Remove take one such object and return or remove its link object.
 */
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Security;

namespace Welletec.Polynom.Wrapper.Properties {
  public interface IFavoritesStructureItemData : ICoreObject {
    ICoreObjectWrapperCollection<IAbleToBeFavoriteData> Favorite { get; }
    IFavoritesStructureItemFavorite EnsureRoleFavorite(IAbleToBeFavoriteData obj);
    IFavoritesStructureItemFavorite GetRoleFavorite(IAbleToBeFavoriteData obj);
    bool RemoveRoleFavorite(IAbleToBeFavoriteData obj);
    #region Owned classes.
    ICoreObjectWrapperCollection<IFavoritesStructureItemFavorite> FavoritesStructureItemFavorite { get; }
    #endregion
  }
}
