using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
  #region Класс: FormulaGroupMeta
  /// <summary>
  /// Группа формул
  /// </summary>
  /// <remarks>
  /// Группа формул в библиотеке формул. Объекты-группы являются писателями. Они создают для себя ветку открытых объектов, зарезервированную для групп, внутри которых они находятся. Группы могут содержать формулы. Группы обеспечивают взаимодействие между формулами путем назначения каждой формуле родительской группы, которую каждая формула сделает родительской для своих параметров, что позволяет добиться абсолютных имен формул.
  /// </remarks>
  public class FormulaGroupMeta : BaseGroupMeta
  {
    #region Конструктор
    /// <summary>
    /// A formula group. It can own subgroups and formulas, and it is the parent from which its
    /// formulas' absolute names are built.
    /// </summary>
    public FormulaGroupMeta(ObjectType objectType,
      IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta,
      IntfFormulaGroupOwnerMeta intfFormulaGroupOwnerMeta,
      IntfBaseGroupOwnerMeta intfBaseGroupOwnerMeta,
      IntfLocateableApiObjectMeta intfLocateableApiObjectMeta,
      IntfAbleToHaveIdMeta intfAbleToHaveIdMeta,
      IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta,
      IntfAbleToHaveNameMeta intfAbleToHaveNameMeta,
      IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta)
      :
      base(objectType, intfLocateableApiObjectMeta, intfAbleToHaveIdMeta, intfAbleToHaveChangeableNameMeta, intfAbleToHaveNameMeta, intfAbleToHaveDescriptionMeta)
    {
      // Delete and both owner interfaces are registered here because the base constructor receives
      // only the locate, id, name and description descriptors.
      RegisterInterface<IntfDeleteableApiObjectMeta>(intfDeleteableApiObjectMeta);
      RegisterInterface<IntfFormulaGroupOwnerMeta>(intfFormulaGroupOwnerMeta);
      RegisterInterface<IntfBaseGroupOwnerMeta>(intfBaseGroupOwnerMeta);
      // ParentGroup is a role. A top-level group has the catalog as its owner rather than a group.
      ParentGroup = RegisterAttributeMeta(nameof(ParentGroup), MemberTypes.Role);
      Formulas = RegisterCollectionMeta(nameof(Formulas));
      // A group can create both subgroups and formulas, so it has two create operations.
      CreateFormulaGroupByNameAndIdAndStorageType = RegisterOperationMeta(nameof(CreateFormulaGroupByNameAndIdAndStorageType), OperationOptions.None);
      CreateFormulaByNameAndBodyAndCodeAndDescriptionAndIdAndStorageType = RegisterOperationMeta(nameof(CreateFormulaByNameAndBodyAndCodeAndDescriptionAndIdAndStorageType), OperationOptions.None);
      // Moving is Unsafe and its check is None. Call CanMoveToByDestinationGroupOwner first to
      // avoid a failed move.
      MoveToByDestinationGroupOwner = RegisterOperationMeta(nameof(MoveToByDestinationGroupOwner), OperationOptions.Unsafe);
      CanMoveToByDestinationGroupOwner = RegisterOperationMeta(nameof(CanMoveToByDestinationGroupOwner), OperationOptions.None);
    }
    #endregion //Конструктор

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

    #region Коллекция: Формулы
    /// <summary>
    /// Формулы
    /// </summary>
    /// <remarks>
    /// Дочерние формулы текущей группы.
    /// 
    /// Тип элементов коллекции: Объект
    /// </remarks>
    public CollectionMeta Formulas { get; }
    #endregion //Коллекция: Формулы

    #region Метод: CreateFormulaGroupByNameAndIdAndStorageType
    /// <summary>
    /// Добавить группу формул
    /// </summary>
    /// <remarks>
    /// Метод создает подгруппу в текущей группе. Возвращает новую группу формул.
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public OperationMeta CreateFormulaGroupByNameAndIdAndStorageType {get;}
    #endregion //Метод: CreateFormulaGroupByNameAndIdAndStorageType

    #region Метод: CreateFormulaByNameAndBodyAndCodeAndDescriptionAndIdAndStorageType
    /// <summary>
    /// Добавить формулу
    /// </summary>
    /// <remarks>
    /// Метод создает формулу в текущей группе. Возвращает новую формулу.
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public OperationMeta CreateFormulaByNameAndBodyAndCodeAndDescriptionAndIdAndStorageType {get;}
    #endregion //Метод: CreateFormulaByNameAndBodyAndCodeAndDescriptionAndIdAndStorageType

    #region Метод: MoveToByDestinationGroupOwner
    /// <summary>
    /// Переместить на цель групп владельцев
    /// </summary>
    /// <remarks>
    /// Метод выполняет перемещение текущей группы в группу-владельца.
    /// 
    /// Тип возвращаемого значения: Пусто
    /// </remarks>
    public OperationMeta MoveToByDestinationGroupOwner {get;}
    #endregion //Метод: MoveToByDestinationGroupOwner

    #region Метод: CanMoveToByDestinationGroupOwner
    /// <summary>
    /// Можно переместить на цель групп владельцев
    /// </summary>
    /// <remarks>
    /// Метод возвращает значение Истина, если допустимо перемещение в группу-владельца, иначе Ложь.
    /// 
    /// Тип возвращаемого значения: Логическое
    /// </remarks>
    public OperationMeta CanMoveToByDestinationGroupOwner {get;}
    #endregion //Метод: CanMoveToByDestinationGroupOwner

  }
  #endregion //Класс: FormulaGroupMeta
}
