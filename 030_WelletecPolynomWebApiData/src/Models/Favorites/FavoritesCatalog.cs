/*
 * Favorites catalog node, a classifiable catalog extended with a string Id and an optional entry
 * flag.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Favorites;
using Welletec.Polynom.Web.Api.Data.Models.Classification;
namespace Welletec.Polynom.Web.Api.Data.Models.Favorites;

public class FavoritesCatalog : ClassifiableCatalog, IFavoritesCatalog
{
    /// <summary>
    /// Hides the base DefaultObject; each read builds a new catalog.
    /// </summary>
    public new static IFavoritesCatalog DefaultObject => new FavoritesCatalog();

    #region IFavoritesStructureItem  

    /// <summary>
    /// Starts empty; IsEntry below starts null.
    /// </summary>
    public string Id { get; set; } = string.Empty;
    public bool? IsEntry { get; set; }

    #endregion
}
