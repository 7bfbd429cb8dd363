using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites
{
    /// 
    /// Невидимый мир.
    /// Поведение элемента Избранное.
    /// 
    public interface IFavoritesStructureItemBehavior
    {
        /// 
        /// Метод, создающий объект группы избранного.
        /// 
        /// Наименование создаваемой группы.
        /// Созданная группа избранного.
        IFavoritesGroup CreateFavoritesGroup(string name);

        /// 
        /// Метод, создающий объект группы избранного.        
        /// 
        /// Идентификатор создаваемой группы.
        /// Наименование создаваемой группы.
        /// Созданная группа избранного.
        IFavoritesGroup CreateFavoritesGroup(Guid? id, string name);

        /// Список избранного
        IModelCollection<IAbleToBeFavorite> Favorites { get; }


        /// 
        /// Метод, удаляющий объек данных Избранного.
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
        /// true - если удаление прошло успешно; false, если объект для удаления в данной коллекции не был найден.
        /// 
        bool RemoveFavoriteHereOrBelow(IAbleToBeFavorite ableToBeFavorite);
    }
}
