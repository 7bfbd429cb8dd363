using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
  #region Класс: EnumWithDescriptionPropertyDefinitionMeta
  /// <summary>
  /// Тип свойства: перечисление с описанием
  /// </summary>
  public class EnumWithDescriptionPropertyDefinitionMeta : RowPropertyDefinitionMeta
  {

    #region Конструктор
    /// <summary>
    /// The injected interface descriptors are all passed straight to the row-property base, so this
    /// type adds no interface registrations of its own. Only the members registered below are
    /// specific to enumerations with description.
    /// </summary>
    public EnumWithDescriptionPropertyDefinitionMeta(
      ObjectType objectType, 
      IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, 
      IntfCodeableApiObjectMeta intfCodeableApiObjectMeta, 
      IntfAbsoluteCodeableApiObjectMeta intfAbsoluteCodeableApiObjectMeta, 
      IntfBaseGroupMemberMeta intfBaseGroupMemberMeta, 
      IntfPropertyQualifierMeta intfPropertyQualifierMeta, 
      IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, 
      IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, 
      IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, 
      IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta) 
      : 
      base(
        objectType, 
        intfDeleteableApiObjectMeta, 
        intfCodeableApiObjectMeta, 
        intfAbsoluteCodeableApiObjectMeta, 
        intfBaseGroupMemberMeta, 
        intfPropertyQualifierMeta, 
        intfAbleToHaveIdMeta, 
        intfAbleToHaveChangeableNameMeta, 
        intfAbleToHaveNameMeta, 
        intfAbleToHaveDescriptionMeta)
    {
      // Each member is registered under its nameof string, so renaming a property also renames the
      // public name clients use to discover and call it. Renaming one is therefore a change to the
      // interface clients see.
      Items = RegisterCollectionMeta(nameof(Items));
      // ContainsByValue and ContainsByValueAndDescription are registered as two separate
      // operations. One is matched on the value alone, the other on the value together with its
      // description. All operations in this type use OperationOptions.None.
      ContainsByValue = RegisterOperationMeta(nameof(ContainsByValue), OperationOptions.None);
      ContainsByValueAndDescription = RegisterOperationMeta(nameof(ContainsByValueAndDescription), OperationOptions.None);
      // AddItemByValueAndDescription and RemoveItemByValue are registered with
      // OperationOptions.None. This holds even though they change the item list, unlike the
      // Unsafe-marked operations in other descriptors.
      AddItemByValueAndDescription = RegisterOperationMeta(nameof(AddItemByValueAndDescription), OperationOptions.None);
      RemoveItemByValue = RegisterOperationMeta(nameof(RemoveItemByValue), OperationOptions.None);
      // The three Assign operations are overloads that differ only in their parameter lists. Each
      // must keep its own distinct registered name, because the name encodes the overload.
      AssignEnumWithDescriptionPropertyValueByOwnerAndContractAndValue = RegisterOperationMeta(nameof(AssignEnumWithDescriptionPropertyValueByOwnerAndContractAndValue), OperationOptions.None);
      AssignEnumWithDescriptionPropertyValueByWideOperationAndOwnerAndContractAndValue = RegisterOperationMeta(nameof(AssignEnumWithDescriptionPropertyValueByWideOperationAndOwnerAndContractAndValue), OperationOptions.None);
      AssignEnumWithDescriptionPropertyValueByOwnerAndContractAndData = RegisterOperationMeta(nameof(AssignEnumWithDescriptionPropertyValueByOwnerAndContractAndData), OperationOptions.None);
      // CreateEnumWithDescriptionPropertyValueDataByValue is registered last. Like the rest, it is
      // looked up by name, not by position.
      CreateEnumWithDescriptionPropertyValueDataByValue = RegisterOperationMeta(nameof(CreateEnumWithDescriptionPropertyValueDataByValue), OperationOptions.None);
    }
    #endregion //Конструктор
    
    #region Коллекция: Items
    /// <summary>
    /// Элементы
    /// </summary>
    public CollectionMeta Items { get; }
    #endregion //Коллекция: Items

    #region Метод: ContainsByValue
    /// <summary>
    /// Проверить наличие
    /// </summary>
    /// <remarks>
    /// Возвращает значение Истина, если перечисление содержит данное значение, иначе Ложь.
    /// 
    /// Тип возвращаемого значения: Логическое
    /// </remarks>
    public OperationMeta ContainsByValue {get;}
    #endregion //Метод: ContainsByValue

    #region Метод: ContainsByValueAndDescription
    /// <summary>
    /// Проверить наличие
    /// </summary>
    /// <remarks>
    /// Возвращает значение Истина, если перечисление содержит данный элемент, иначе Ложь.
    /// 
    /// Тип возвращаемого значения: Логическое
    /// </remarks>
    public OperationMeta ContainsByValueAndDescription {get;}
    #endregion //Метод: ContainsByValueAndDescription

    #region Метод: AddItemByValueAndDescription
    /// <summary>
    /// Добавить элемент
    /// </summary>
    /// <remarks>
    /// Добавляет в перечисление новый элемент с указанными значением и описанием.
    /// Возвращает добавленный элемент.
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public OperationMeta AddItemByValueAndDescription {get;}
    #endregion //Метод: AddItemByValueAndDescription

    #region Метод: RemoveItemByValue
    /// <summary>
    /// Удалить элемент
    /// </summary>
    /// <remarks>
    /// Удаляет из перечисления элемент с указанным значением.
    /// 
    /// Тип возвращаемого значения: Пусто
    /// </remarks>
    public OperationMeta RemoveItemByValue {get;}
    #endregion //Метод: RemoveItemByValue

    #region Метод: AssignEnumWithDescriptionPropertyValueByOwnerAndContractAndValue
    /// <summary>
    /// Присвоить значение свойства
    /// </summary>
    /// <remarks>
    /// Присваивает значение свойства перечисление с описанием.
    /// Возвращает присвоенное значение.
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public OperationMeta AssignEnumWithDescriptionPropertyValueByOwnerAndContractAndValue {get;}
    #endregion //Метод: AssignEnumWithDescriptionPropertyValueByOwnerAndContractAndValue
    #region Метод: AssignEnumWithDescriptionPropertyValueByWideOperationAndOwnerAndContractAndValue
    /// <summary>
    /// Присвоить значение свойства
    /// </summary>
    /// <remarks>
    /// Присваивает значение свойства перечисление с описанием.
    /// Возвращает присвоенное значение.
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public OperationMeta AssignEnumWithDescriptionPropertyValueByWideOperationAndOwnerAndContractAndValue {get;}
    #endregion //Метод: AssignEnumWithDescriptionPropertyValueByWideOperationAndOwnerAndContractAndValue
    #region Метод: AssignEnumWithDescriptionPropertyValueByOwnerAndContractAndData
    /// <summary>
    /// Присвоить значение свойства
    /// </summary>
    /// <remarks>
    /// Присваивает значение свойства перечисление с описанием.
    /// Возвращает присвоенное значение.
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public OperationMeta AssignEnumWithDescriptionPropertyValueByOwnerAndContractAndData {get;}
    #endregion //Метод: AssignEnumWithDescriptionPropertyValueByOwnerAndContractAndData

    #region Метод: CreateEnumWithDescriptionPropertyValueDataByValue
    /// <summary>
    /// Получить параметры перечисления с описанием
    /// </summary>
    /// <remarks>
    /// Возвращает параметры значения перечисления с описанием, соответствующие данному значению.
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public OperationMeta CreateEnumWithDescriptionPropertyValueDataByValue {get;}
    #endregion //Метод: CreateEnumWithDescriptionPropertyValueDataByValue
  }
  #endregion //Класс: EnumWithDescriptionPropertyDefinitionMeta
}
