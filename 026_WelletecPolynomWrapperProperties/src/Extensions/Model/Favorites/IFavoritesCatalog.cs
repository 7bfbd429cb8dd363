using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Favorites;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites
{
    /// 
    /// Невидимый мир.
    /// Каталог Избранное текущего пользователя.
    /// 
    public interface IFavoritesCatalog : IBaseCatalog, IFavoritesCatalogFromSecurity, IFavoritesStructureItem
    {
        /// 
        /// Данные элемента Избранное.
        /// 
        IFavoritesCatalogData Data { get; }

        /// 
        /// Параметры пользователя.
        /// 
        IUserOptions UserOptions { get; }
    }
}
