/*
 * Declares a catalog of favorites that also acts as a favorites structure item and exposes user
 * options.
 */
namespace Welletec.Polynom.Api;

public interface IFavoritesCatalog : IBaseCatalog, IFavoritesStructureItem, IPropertyOwnerScope, ILocateableApiObject
{
    IUserOptions UserOptions { get; }
}
