/*
 * Creates favorites catalogs and groups from their data, and behavior objects for favorite items
 * and structure items.
 */
using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites
{
    /// 
    /// Невидмый мир.
    /// Фабрика объектов пакета "Favorites".
    /// 
    public interface IFavoritesPackageFactory : IModelObjectsFactory, IDisposable
    {
        IFavoritesCatalog CreateFavoritesCatalog(IFavoritesCatalogData data);

        IFavoritesGroup CreateFavoritesGroup(IFavoritesGroupData data);

        /// <summary>
        /// Unlike the catalog and group creators, this takes the item itself rather than a data
        /// object.
        /// </summary>
        IAbleToBeFavoriteBehavior CreateAbleToBeFavtoriteBehavior(IAbleToBeFavorite ableToBeFavorite);

        IFavoritesStructureItemBehavior CreateFavoritesStructureItemBehavior(IFavoritesStructureItem item);
    }
}
