/*
 * Creates a favorites catalog for a set of user options by passing the call to the favorites
 * package registry, which is given once through the constructor and kept for every later call.
 */
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Favorites;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites
{
    public class FavoritesCatalogFactory : IFavoritesCatalogFactory
    {
        private readonly IFavoritesPackageRegistry _registry;

        public FavoritesCatalogFactory(IFavoritesPackageRegistry registry)
        {
            _registry = registry;
        }

        public IFavoritesCatalogFromSecurity CreateFavoritesCatalog(IUserOptions userOptions)
        {
            return _registry.CreateFavoritesCatalog(userOptions);
        }
    }
}
