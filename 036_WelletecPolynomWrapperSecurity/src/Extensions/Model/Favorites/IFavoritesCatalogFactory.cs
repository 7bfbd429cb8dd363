/*
 * Builds the favorites catalog that belongs to a given set of user options.
 */
namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.Favorites;

public interface IFavoritesCatalogFactory
{
    IFavoritesCatalogFromSecurity CreateFavoritesCatalog(IUserOptions userOptions);
}
