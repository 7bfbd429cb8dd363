using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
  #region Класс: FavoritesGroupMeta
  /// <summary>
  /// Группа избранного
  /// </summary>
  public class FavoritesGroupMeta : BaseGroupMeta
  {

    #region Конструктор
    /// <summary>
    /// A group in the favorites tree. Unlike the catalog it is deletable and has a changeable name
    /// and a description, which is why more interface descriptors are injected here.
    /// </summary>
    public FavoritesGroupMeta(
      ObjectType objectType,
      IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta,
      IntfFavoritesStructureItemMeta intfFavoritesStructureItemMeta,
      IntfBaseGroupOwnerMeta intfBaseGroupOwnerMeta,
      IntfPropertyOwnerScopeMeta intfPropertyOwnerScopeMeta,
      IntfLocateableApiObjectMeta intfLocateableApiObjectMeta,
      IntfAbleToHaveIdMeta intfAbleToHaveIdMeta,
      IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta,
      IntfAbleToHaveNameMeta intfAbleToHaveNameMeta,
      IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta)
      :
      base(objectType, intfLocateableApiObjectMeta, intfAbleToHaveIdMeta, intfAbleToHaveChangeableNameMeta, intfAbleToHaveNameMeta, intfAbleToHaveDescriptionMeta)
    {
      // Delete, favorites item, group owner and property scope are registered here because the
      // base constructor does not receive them.
      RegisterInterface<IntfDeleteableApiObjectMeta>(intfDeleteableApiObjectMeta);
      RegisterInterface<IntfFavoritesStructureItemMeta>(intfFavoritesStructureItemMeta);
      RegisterInterface<IntfBaseGroupOwnerMeta>(intfBaseGroupOwnerMeta);
      RegisterInterface<IntfPropertyOwnerScopeMeta>(intfPropertyOwnerScopeMeta);
      // ParentCatalog and ParentGroup are both roles. Which one a given group uses depends on
      // where it sits in the tree.
      ParentCatalog = RegisterAttributeMeta(nameof(ParentCatalog), MemberTypes.Role);
      ParentGroup = RegisterAttributeMeta(nameof(ParentGroup), MemberTypes.Role);
      // Moving a group is registered as Unsafe, while the CanMove check is None. Callers can test
      // a target first without changing anything.
      MoveToByTargetStructureItem = RegisterOperationMeta(nameof(MoveToByTargetStructureItem), OperationOptions.Unsafe);
      CanMoveToByTargetStructureItem = RegisterOperationMeta(nameof(CanMoveToByTargetStructureItem), OperationOptions.None);
    }
    #endregion //Конструктор

    #region Свойство: Родительский каталог
    /// <summary>
    /// Родительский каталог
    /// </summary>
    /// <remarks>
    /// Определяет каталог владельца группы.
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public AttributeMeta ParentCatalog { get; }
    #endregion //Свойство: Родительский каталог

    #region Свойство: Родительская группа
    /// <summary>
    /// Родительская группа
    /// </summary>
    /// <remarks>
    /// Определяет группу - владельца группы.
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public AttributeMeta ParentGroup { get; }
    #endregion //Свойство: Родительская группа

    #region Метод: MoveToByTargetStructureItem
    /// <summary>
    /// Переместить на цель структуры избранного
    /// </summary>
    /// <remarks>
    /// Метод выполняет перемещение объекта в указанный элемент структуры избранного.
    /// 
    /// Тип возвращаемого значения: Пусто
    /// </remarks>
    public OperationMeta MoveToByTargetStructureItem {get;}
    #endregion //Метод: MoveToByTargetStructureItem

    #region Метод: CanMoveToByTargetStructureItem
    /// <summary>
    /// Можно переместить на цель структуры избранного
    /// </summary>
    /// <remarks>
    /// Метод проверяет возможность перемещения объекта в указанный элемент структуры избранного.
    /// 
    /// Тип возвращаемого значения: Логическое
    /// </remarks>
    public OperationMeta CanMoveToByTargetStructureItem {get;}
    #endregion //Метод: CanMoveToByTargetStructureItem

  }
  #endregion //Класс: FavoritesGroupMeta
}
