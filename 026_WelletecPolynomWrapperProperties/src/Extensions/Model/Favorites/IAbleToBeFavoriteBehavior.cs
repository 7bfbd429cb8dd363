using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites
{
    /// 
    /// Невидимый мир.
    /// Поведение элемента Избранное.
    /// 
    public interface IAbleToBeFavoriteBehavior
    {
        /// 
        /// Создание свойства данных "Владелец (группа) AbleToBeFavorite в группе Избранное" (OwnerFavoritesGroups).
        /// 
        /// Владелец (группа) AbleToBeFavorite в группе Избранное (OwnerFavoritesGroups).
        IStoredCollectionMember<IFavoritesStructureItem> CreateOwnerFavoritesGroupsMember();

        /// 
        /// Создание вычисляемого свойства "Находится в Избранном" (IsInFavorites).
        /// 
        /// Вычисляемое свойство IsInFavorites.
        ICalculatedMember<bool> CreateIsInFavoritesMember();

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
