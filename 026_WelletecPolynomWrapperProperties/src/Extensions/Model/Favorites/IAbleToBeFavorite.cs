using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites
{
    /// 
    /// Невидимый мир.
    /// Элемент избранное.
    /// 
    public interface IAbleToBeFavorite : IAbleToHaveName, IModelObject
    {
        /// 
        /// Данные элемента Избранное.
        /// 
        IAbleToBeFavoriteData Data { get; }

        /// 
        /// Владелец (группа) при объекте AbleToBeFavorite в группе Избранное.
        /// 
        IModelCollection<IFavoritesStructureItem> OwnerFavoritesStructureItem { get; }

        /// 
        /// Метод свойства "Флаг того, что элемент Избранное находится в Избранном текущего полтзователя".
        /// 
        /// 
        /// true - Избранное находится в Избранном текущего пользователя; в противном случае - false.
        /// 
        bool IsInFavorites { get; }

        /// 
        /// Перемещение Избранного в другую группу.
        /// 
        /// Новое значение перемещаемого Избранного.
        void MoveTo(IFavoritesStructureItem favoritesStructureItem);

        /// 
        /// Метод свойства "Признак того, что можно выполнить команду: AbleToBeFavoriteItem: Запись Избранного в другую группу (AbleToBeFavoriteItem.MoveTo(...)).
        /// 
        /// Новое значение перемещаемого Избранного.
        /// 
        /// true - можно выполнить команду: AbleToBeFavoriteItem: Запись Избранного в другую группу (AbleToBeFavoriteItem.MoveTo(...)); в противном случае - false.
        /// 
        bool CanMoveTo(IFavoritesStructureItem favoritesStructureItem);
    }
}
