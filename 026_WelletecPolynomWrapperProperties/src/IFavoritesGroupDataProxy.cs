namespace Welletec.Polynom.Wrapper.Properties {
   /// <summary>
   /// Прокси-класс для IFavoritesGroupData
   /// </summary>
   public static class IFavoritesGroupDataProxy {
      /// <summary>
      /// Модель времени выполнения
      /// </summary>
      public static Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface() {
         // Each call asks the factory again; the result is not kept between calls.
         return Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("ea46313e-8f64-d78b-dcd2-39d9011fe938")); // ИМ
      }
   }
}
