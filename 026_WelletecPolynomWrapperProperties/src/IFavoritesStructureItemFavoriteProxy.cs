namespace Welletec.Polynom.Wrapper.Properties {
   /// <summary>
   /// Прокси-класс для IFavoritesStructureItemFavorite
   /// </summary>
   public static class IFavoritesStructureItemFavoriteProxy {
      /// <summary>
      /// Модель времени выполнения
      /// </summary>
      public static Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface() {
         // Each call repeats the factory lookup, as do the role getters below.
         return Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("78fa8b54-d5dc-348f-ba54-36ace560c0c1")); // ИМ
      }

      /// <summary>
      /// Роль ЭлементСтруктурыИзбранного - RoleFavoritesStructureItem
      /// </summary>
      public static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleFavoritesStructureItem {
         // Index 0 is RoleFavoritesStructureItem and index 1 RoleFavorite; a different member
         // order in the runtime model changes what these getters return.
         get => (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[0];
      }

      /// <summary>
      /// Роль Избранное - RoleFavorite
      /// </summary>
      public static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleFavorite {
         get => (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[1];
      }
   }
}
