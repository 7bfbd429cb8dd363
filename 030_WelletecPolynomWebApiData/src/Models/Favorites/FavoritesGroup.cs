/*
 * Favorites group node with the same Id and IsEntry fields as FavoritesCatalog, but built on a
 * classifiable group.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Favorites;
using Welletec.Polynom.Web.Api.Data.Models.Classification;
namespace Welletec.Polynom.Web.Api.Data.Models.Favorites;

public class FavoritesGroup : ClassifiableGroup, IFavoritesGroup
{
    /// <summary>
    /// Hides the base DefaultObject; every read makes a new group.
    /// </summary>
    public new static IFavoritesGroup DefaultObject => new FavoritesGroup();

    #region IFavoritesStructureItem      

    /// <summary>
    /// Starts empty; IsEntry below starts null.
    /// </summary>
    public string Id { get; set; } = string.Empty;
    public bool? IsEntry { get; set; }

    #endregion
}
