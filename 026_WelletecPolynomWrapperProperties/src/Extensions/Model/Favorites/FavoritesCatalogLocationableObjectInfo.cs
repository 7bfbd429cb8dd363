using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites.TreeView;

using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites;

/// <summary>
/// Класс информации о каталоге избранного.
/// </summary>
internal class FavoritesCatalogLocationableObjectInfo : LocationableObjectInfo
{
    /// <summary>
    /// Создает новый экземпляр класса <see cref="FavoritesCatalogLocationableObjectInfo"/> с указанными параметрами.
    /// </summary>
    /// <param name="locateableApiObject">Каталог избранного</param>
    public FavoritesCatalogLocationableObjectInfo(ILocateableApiObject locateableApiObject)
        : base(locateableApiObject)
    {
    }

    /// <summary>
    /// Получает каталог избранного.
    /// </summary>
    internal IFavoritesCatalog FavoritesCatalog => (IFavoritesCatalog)this.LocateableApiObject;

    /// <inheritdoc />
    public override Location DefaultLocation => new(typeof(FavoritesTree), new ILocateableApiObject[] { this.LocateableApiObject });

    /// <inheritdoc />
    public override IEnumerable<Type> GetLocationProducers() => new Type[] { typeof(FavoritesTree) };

    /// <inheritdoc />
    public override IEnumerable<Location> GetPossibleLocations(Type locationProducer)
    {
        // The locationProducer argument is not checked: the same single tree location is returned
        // whatever type is passed, matching GetLocationProducers, which names only FavoritesTree.
        var result = new List<Location>();
        // The path holds just the catalog, as in DefaultLocation; the FavoritesCatalog cast throws
        // InvalidCastException if the wrapped object is not an IFavoritesCatalog, which
        // DefaultLocation never does.
        result.Add(new Location(typeof(FavoritesTree), new ILocateableApiObject[] { this.FavoritesCatalog }));

        return result;
    }
}
