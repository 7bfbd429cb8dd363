/*
 * Describes the metadata of the favorites catalog object. The constructor takes the object type
 * and six interface metas: three go with the object type to the base catalog meta, the other three
 * are registered here, and one role member, UserOptions, is kept in a read-only property.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
  #region Класс: FavoritesCatalogMeta
  /// <summary>
  /// Каталог избранного
  /// </summary>
  public class FavoritesCatalogMeta : BaseCatalogMeta
  {
    #region Конструктор
    /// <summary>
    /// The parameter order differs from the base call: the locateable, id and name metas go to the
    /// base, while the favorites-item, group-owner and property-owner-scope metas are handled
    /// below.
    /// </summary>
    public FavoritesCatalogMeta(
      ObjectType objectType, 
      IntfFavoritesStructureItemMeta intfFavoritesStructureItemMeta,
      IntfBaseGroupOwnerMeta intfBaseGroupOwnerMeta,
      IntfPropertyOwnerScopeMeta intfPropertyOwnerScopeMeta,
      IntfLocateableApiObjectMeta intfLocateableApiObjectMeta,
      IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, 
      IntfAbleToHaveNameMeta intfAbleToHaveNameMeta
      ) 
      : 
      base(objectType, intfLocateableApiObjectMeta, intfAbleToHaveIdMeta, intfAbleToHaveNameMeta)
    {
      RegisterInterface<IntfFavoritesStructureItemMeta>(intfFavoritesStructureItemMeta);
      RegisterInterface<IntfBaseGroupOwnerMeta>(intfBaseGroupOwnerMeta);
      RegisterInterface<IntfPropertyOwnerScopeMeta>(intfPropertyOwnerScopeMeta);
      // Registered with MemberTypes.Role, like the object-valued Document and FilesOwner members
      // in FileMeta, rather than as a plain attribute.
      UserOptions = RegisterAttributeMeta(nameof(UserOptions), MemberTypes.Role);
    }
    #endregion //Конструктор

    #region Свойство: Опции пользователя
    /// <summary>
    /// Опции пользователя
    /// </summary>
    /// <remarks>
    /// Определяет опции, заданные для пользователя в соответствии с диалоговым окном Опции пользователя.
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public AttributeMeta UserOptions { get; }
    #endregion //Свойство: Опции пользователя

  }
  #endregion //Класс: FavoritesCatalogMeta
}
