namespace Welletec.Polynom.Wrapper.Properties {
   /// <summary>
   /// Прокси-класс для IAbleToBeFavoriteData
   /// </summary>
   public static class IAbleToBeFavoriteDataProxy {
       // Model member names, for rules set by member name.
       public const string FavoritesStructureItemRTEName = "FavoritesStructureItem";

      /// <summary>
      /// Модель времени выполнения
      /// </summary>
      public static Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface() {
         // The interface is looked up again on every call; nothing is cached here.
         return Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("d6a7d884-2b26-45b9-8a45-a593d5cee520")); // ИМ
      }

      /// <summary>
      /// Роль Элемент структуры избранного - RoleFavoritesStructureItem
      /// </summary>
      public static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleFavoritesStructureItem {
         // Roles are read by position in AllMembers, so indexes 0 and 1 must follow the member
         // order; a non-role member at that position makes the cast throw.
         get => (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[0];
      }

      /// <summary>
      /// Роль Избранное из структуры - RoleFavoritesStructureItemFavorite
      /// </summary>
      public static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleFavoritesStructureItemFavorite {
         get => (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[1];
      }
   }
}
