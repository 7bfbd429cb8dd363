using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites
{
    /// 
    /// Невидимый мир.
    /// Регистратор пакета "Favorites".
    /// 
    public interface IFavoritesPackageRegistry : IModelRegistry
    {
        /// 
        /// Фабрика объектов.
        /// 
        IFavoritesPackageFactory ModelObjectsFactory { get; }

        /// 
        /// Получение элемента "Элемент можно поместить в избранное" по идентификатору.
        /// 
        /// Идентификатор элемента.
        /// Элемент "Элемент можно поместить в избранное".
        IAbleToBeFavorite GetAbleToBeFavorite(Guid id);

        /// 
        /// Получение элемента "Элемент можно поместить в избранное" по его данным.
        /// 
        ///  Данные элемента.
        /// Элемент "Элемент можно поместить в избранное".
        IAbleToBeFavorite GetAbleToBeFavorite(IAbleToBeFavoriteData data);

        /// 
        /// Получение каталога избранного по идентификатору.
        /// 
        /// Идентификатор каталога.
        /// Каталог избранного.
        IFavoritesCatalog GetFavoritesCatalog(Guid id);

        /// 
        /// Получение каталога избранного по его данным.
        /// 
        /// Данные каталога.
        /// Каталог избранного.
        IFavoritesCatalog GetFavoritesCatalog(IFavoritesCatalogData data);

        /// 
        /// Получение группы избранного по идентификатору.
        /// 
        /// Идентификатор группы.
        /// Группа избранного.
        IFavoritesGroup GetFavoritesGroup(Guid id);

        /// 
        /// Получение группы избранного по её данным.
        /// 
        /// Данные группы.
        /// Группа избранного.
        IFavoritesGroup GetFavoritesGroup(IFavoritesGroupData data);

        /// 
        /// Создание группы избранного по идентификатору и родителю.
        /// 
        /// Идентификатор группы.
        /// Родитель (группа или каталог).
        /// Наименование группы.
        /// Группа избранного.
        IFavoritesGroup CreateFavoritesGroup(Guid id, IFavoritesStructureItem structureItem, string name);

        /// 
        /// Создание группы избранного по родителю.
        /// 
        /// Родитель (группа или каталог).
        /// Наименование группы.
        /// Группа избранного.
        IFavoritesGroup CreateFavoritesGroup(IFavoritesStructureItem structureItem, string name);

        /// 
        /// Создание каталога избранного по параметрам пользователя.
        /// 
        /// Параметры пользователя.
        /// Каталог избранного.
        IFavoritesCatalog CreateFavoritesCatalog(IUserOptions userOptions);
    }
}
