using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties {
   /// <summary>
   /// Базовый класс для FavoritesCatalogData
   /// </summary>
   public class FavoritesCatalogData : Welletec.Polynom.Wrapper.Common.BaseCatalogData, IFavoritesCatalogData, Welletec.Polynom.Wrapper.Security.IFavoritesCatalogFromSecurityData, IOwnerScopeData, IFavoritesStructureItemData {
      /// <summary>
      /// Конструктор класса FavoritesCatalogData
      /// </summary>
      protected FavoritesCatalogData(Engine.Core.Interfaces.ICoreObjectManager objectManager, Engine.Runtimemodel.Interfaces.IRunTimeClass cls, Engine.Common.Identificable.CoreObjectIdentifier identifier, Engine.Core.Entity.CoreObjectStorageType storageType = 0, Engine.Common.Interfaces.ObjectState state = Engine.Common.Interfaces.ObjectState.Persistent) 
            : base(objectManager, cls, identifier, storageType, state) {
      }

      /// <summary>
      /// Описание класса
      /// </summary>
      public static new Engine.Runtimemodel.Interfaces.IRunTimeClass RunTimeClass() {
         // Keyed by typeof(FavoritesCatalogData), so a derived class calling this still gets this
         // class's descriptor, not its own.
         return (Engine.Runtimemodel.Interfaces.IRunTimeClass)Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(FavoritesCatalogData));
      }

      /// <summary>
      /// Атрибут Наименование - AttributeName
      /// </summary>
      public new static Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeName {
         // Members 0 to 8 are read by position; the indexes must follow AllMembers order, and a
         // member of the other kind at a position makes the cast throw InvalidCastException.
         get => (Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[0];
      }

      /// <summary>
      /// Атрибут Ид - AttributeId
      /// </summary>
      public new static Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeId {
         get => (Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[1];
      }

      /// <summary>
      /// Роль Корневые узлы - RoleRootNodes
      /// </summary>
      public new static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleRootNodes {
         // Declared new, these hide same-named base members; code naming BaseCatalogData gets the
         // base version, not these.
         get => (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[2];
      }

      /// <summary>
      /// Роль Все Узлы каталога - RoleAllCatalogNodes
      /// </summary>
      public new static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleAllCatalogNodes {
         get => (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[3];
      }

      /// <summary>
      /// Роль Последовательность - RoleSerialNumbers
      /// </summary>
      public new static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleSerialNumbers {
         get => (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[4];
      }

      /// <summary>
      /// Роль НастройкаПользователя - RoleUserOptions
      /// </summary>
      public new static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleUserOptions {
         get => (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[5];
      }

      /// <summary>
      /// Роль УсловиеХраненияОбласти - RoleScopeStoredCondition
      /// </summary>
      public static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleScopeStoredCondition {
         get => (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[6];
      }

      /// <summary>
      /// Роль Избранное - RoleFavorite
      /// </summary>
      public static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleFavorite {
         get => (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[7];
      }

      /// <summary>
      /// Роль Избранное из структуры - RoleFavoritesStructureItemFavorite
      /// </summary>
      public static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleFavoritesStructureItemFavorite {
         get => (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[8];
      }

      /// <summary>
      /// Свойство для роли Избранное
      /// </summary>
      public Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IAbleToBeFavoriteData> Favorite {
         // The collection comes straight from GetMemberValue; each read repeats the runtime-class
         // lookup for RoleFavorite.
         get => (Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IAbleToBeFavoriteData>)this.GetMemberValue(RoleFavorite);
      }

      /// <summary>
      /// Метод для получения объекта Избранного по роли Избранное
      /// </summary>
      public Welletec.Polynom.Wrapper.Properties.IFavoritesStructureItemFavorite EnsureRoleFavorite(Welletec.Polynom.Wrapper.Properties.IAbleToBeFavoriteData obj) {
         // Returns the link object for obj under RoleFavorite, not obj itself.
         return (Welletec.Polynom.Wrapper.Properties.IFavoritesStructureItemFavorite)this.EnsureByRole(RoleFavorite, obj);
      }

      /// <summary>
      /// Метод для получения объекта Избранного по роли Избранное
      /// </summary>
      public Welletec.Polynom.Wrapper.Properties.IFavoritesStructureItemFavorite GetRoleFavorite(Welletec.Polynom.Wrapper.Properties.IAbleToBeFavoriteData obj) {
         // GetByRole can return null when obj is not linked, as RemoveRoleFavorite checks; callers
         // should check too.
         return (Welletec.Polynom.Wrapper.Properties.IFavoritesStructureItemFavorite)this.GetByRole(RoleFavorite, obj);
      }

      /// <summary>
      /// Метод для удаления объекта Избранного по роли Избранное
      /// </summary>
      public bool RemoveRoleFavorite(Welletec.Polynom.Wrapper.Properties.IAbleToBeFavoriteData obj) {
         var ob = (Welletec.Polynom.Wrapper.Properties.IFavoritesStructureItemFavorite)this.GetByRole(RoleFavorite, obj);
         if(ob == null) 
            return false;
         // Deletes only the link object; obj itself is not deleted here.
         ob.PrivateDelete();
         return true;
      }

      /// <summary>
      /// Свойство для роли Избранное из структуры
      /// </summary>
      public Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IFavoritesStructureItemFavorite> FavoritesStructureItemFavorite {
         get => (Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IFavoritesStructureItemFavorite>)this.GetMemberValue(RoleFavoritesStructureItemFavorite);
      }

      /// <summary>
      /// Свойство для роли Условие хранения области
      /// </summary>
      public new IStoredConditionData ScopeStoredCondition {
         // Being new, this property is bypassed when the object is used through a BaseCatalogData
         // reference; that path reaches the base member.
         get => (IStoredConditionData)this.GetMemberValue(RoleScopeStoredCondition);
         set => this.SetMemberValue(RoleScopeStoredCondition, value);
      }

      /// <summary>
      /// Свойство для роли НастройкаПользователя
      /// </summary>
      public new Welletec.Polynom.Wrapper.Security.IUserOptionsData UserOptions {
         // The same hiding applies; the setter passes value to SetMemberValue unchanged, including
         // null.
         get => (Welletec.Polynom.Wrapper.Security.IUserOptionsData)this.GetMemberValue(RoleUserOptions);
         set => this.SetMemberValue(RoleUserOptions, value);
      }

   } // class FavoritesCatalogData
} // namespace Welletec.Polynom.Wrapper.Properties
