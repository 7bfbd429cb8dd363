namespace Welletec.Polynom.Wrapper.Properties {
   /// <summary>
   /// Прокси-класс для IFavoritesStructureItemData
   /// </summary>
   public static class IFavoritesStructureItemDataProxy {
      /// <summary>
      /// Модель времени выполнения
      /// </summary>
      public static Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface() {
         // Looked up again on every call, and each role getter below repeats that lookup.
         return Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("9d6d55c4-b358-4a43-b746-77851a7ae205")); // ИМ
      }

      /// <summary>
      /// Роль Избранное - RoleFavorite
      /// </summary>
      public static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleFavorite {
         // Index 0 must be RoleFavorite and index 1 RoleFavoritesStructureItemFavorite in this
         // interface's member order.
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
