namespace Welletec.Polynom.Wrapper.Properties {
   /// <summary>
   /// Дополнительные занные для объектов модели open Welletec.Polynom.Wrapper.Properties
   /// </summary>
   [Welletec.Polynom.Engine.Metamodel.StandardStereotypes.IsModelClass]
   public static class ModelProperties {
         /// <summary>
         /// Регистрация открытой модели
         /// </summary>
         private static void DeployInner(Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectManager objectManager) {
         }

         /// <summary>
         /// Развертывание модели
         /// </summary>
         public static void Deploy(Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectManager objectManager) {
            // Deploy only forwards to DeployInner, so any registration steps for this model belong
            // there; callers go through Deploy because DeployInner is private.
            DeployInner(objectManager);
         }

         /// <summary>
         /// Загрузка модели
         /// </summary>
         public static void OpenObjectSpace(Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectManager objectManager) {
         }
   }
}
