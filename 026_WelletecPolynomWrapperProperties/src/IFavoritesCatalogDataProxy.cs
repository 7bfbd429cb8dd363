namespace Welletec.Polynom.Wrapper.Properties {
   /// <summary>
   /// Прокси-класс для IFavoritesCatalogData
   /// </summary>
   public static class IFavoritesCatalogDataProxy {
      /// <summary>
      /// Модель времени выполнения
      /// </summary>
      public static Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface() {
         // Only the runtime interface is exposed; each call repeats the factory lookup.
         return Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("8d652b91-1deb-9c17-355c-b510382c1fd4")); // ИМ
      }
   }
}
