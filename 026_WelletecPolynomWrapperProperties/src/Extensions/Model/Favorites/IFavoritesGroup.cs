using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites
{
    /// 
    /// Невидимый мир.
    /// Группа избранного.
    /// 
    public interface IFavoritesGroup : IBaseGroup, IFavoritesStructureItem
    {
        /// 
        /// Данные группы избранного.
        /// 
        IFavoritesGroupData Data { get; }

        /// 
        /// Родительский каталог избранного.
        /// 
        IFavoritesCatalog ParentCatalog { get; }

        /// 
        /// Родительская группа избранного.
        /// 
        IFavoritesGroup ParentGroup { get; }

        /// 
        /// Перемещение Избранного в другую группу.
        /// 
        /// Новый родитель перемещаемого.
        void MoveTo(IFavoritesStructureItem favoritesStructureItem);

        /// 
        /// Признак того, что можно выполнить перемещение Избранного в другую группу.
        /// 
        /// true - можно выполнить перемещение Избранного в другую группу; в противном случае - false.
        /// Выбранный новый родитель.
        bool CanMoveTo(IFavoritesStructureItem favoritesStructureItem);
    }
}
