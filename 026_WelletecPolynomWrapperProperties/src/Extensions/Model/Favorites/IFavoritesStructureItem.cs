using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites
{
    /// 
    /// Невидимый мир.
    /// Элемент избранного.
    /// 
    public interface IFavoritesStructureItem : ILocateableApiObject, IAbleToHaveId, IOwnerScope
    {
        /// 
        /// Данные Элемента Избранного.
        /// 
        IFavoritesStructureItemData Data { get; }

        /// 
        /// Принадлежит ли элемент избранного текущему пользователю.
        /// 
        bool BelongsToCurrentUser { get; }


        /// 
        /// Группы избранного.
        /// 
        IModelCollection<IFavoritesGroup> FavoritesGroups { get; }


        /// 
        /// Список избранного
        /// 
        IModelCollection<IAbleToBeFavorite> Favorites { get; }

        /// 
        /// Метод, создающий объект группы избранного.
        /// 
        /// Наименование создаваемой группы.
        /// Созданная группа избранного.
        IFavoritesGroup CreateFavoritesGroup(string name);

        /// 
        /// Метод, создающий объект группы избранного.
        /// 
        /// Наименование создаваемой группы.
        /// Идентификатор создаваемой группы.
        /// Созданная группа избранного.
        IFavoritesGroup CreateFavoritesGroup(string name, Guid? id);

        /// 
        /// Метод, добавляющий объект в Избранное.
        /// 
        /// Добавляемый объект Избранное.
        /// 
        /// true - если добавление прошло успешно; в противном случае - false.
        /// 
        bool AddFavorite(IAbleToBeFavorite ableToBeFavorite);

        /// 
        /// Метод, удаляющий объект из Избранного.
        /// 
        /// Удаляемый объект Избранное.
        /// 
        /// true - если удаление прошло успешно; в противном случае - false.
        /// 
        bool RemoveFavorite(IAbleToBeFavorite ableToBeFavorite);

        /// 
        /// Метод проверки существования объекта любого уровня вложенности.
        /// 
        /// Искомый объект.
        /// 
        /// true - объект найден; в противном случае - false.
        /// 
        bool IsThereFavoriteHereOrBelow(IAbleToBeFavorite ableToBeFavorite);

        /// 
        /// Метод удаления объекта любого уровня вложенности.
        /// 
        /// Удаляемый объект.
        /// 
        /// true - если удаление прошло успешно; в противном случае - false.
        /// 
        bool RemoveFavoriteHereOrBelow(IAbleToBeFavorite ableToBeFavorite);
    }
}
