using System;
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
  #region Класс: FormulaMeta
  /// <summary>
  /// Формула
  /// </summary>
  public class FormulaMeta : ApiObjectMeta
  {
    #region Конструктор
    /// <summary>
    /// A formula. Every interface is registered explicitly because the base receives only the
    /// object type.
    /// </summary>
    public FormulaMeta(
      ObjectType objectType,
      IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta,
      IntfCodeableApiObjectMeta intfCodeableApiObjectMeta,
      IntfBaseGroupMemberMeta intfBaseGroupMemberMeta,
      IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta,
      IntfAbleToHaveNameMeta intfAbleToHaveNameMeta,
      IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta,
      IntfAbleToHaveIdMeta intfAbleToHaveIdMeta) 
      : 
      base(objectType)
    {
      RegisterInterface<IntfDeleteableApiObjectMeta>(intfDeleteableApiObjectMeta);
      RegisterInterface<IntfCodeableApiObjectMeta>(intfCodeableApiObjectMeta);
      RegisterInterface<IntfBaseGroupMemberMeta>(intfBaseGroupMemberMeta);
      RegisterInterface<IntfAbleToHaveChangeableNameMeta>(intfAbleToHaveChangeableNameMeta);
      RegisterInterface<IntfAbleToHaveNameMeta>(intfAbleToHaveNameMeta);
      RegisterInterface<IntfAbleToHaveDescriptionMeta>(intfAbleToHaveDescriptionMeta);
      RegisterInterface<IntfAbleToHaveIdMeta>(intfAbleToHaveIdMeta);
      // Per its doc, Body is a C# expression string.
      Body = RegisterAttributeMeta(nameof(Body), MemberTypes.Attribute);
      // Per its doc, parameter positions start at 0 and must be unique with no gaps. With three
      // parameters the positions are exactly 0, 1 and 2.
      Parameters = RegisterCollectionMeta(nameof(Parameters));
      AllAppointers = RegisterCollectionMeta(nameof(AllAppointers));
      OwnerGroup = RegisterAttributeMeta(nameof(OwnerGroup), MemberTypes.Role);
      // Creating a parameter is registered as Unsafe. Its position is assigned as
      // FormulaParameter::Position.
      CreateParameterByNameAndBodyAndIdAndStorageType = RegisterOperationMeta(nameof(CreateParameterByNameAndBodyAndIdAndStorageType), OperationOptions.Unsafe);
      CanMoveToByDestinationGroup = RegisterOperationMeta(nameof(CanMoveToByDestinationGroup), OperationOptions.None);
      // Per its doc, a move with an invalid body may silently leave the formula in its old group.
      // Check CanMoveToByDestinationGroup and the validity properties afterward.
      MoveToByDestinationGroup = RegisterOperationMeta(nameof(MoveToByDestinationGroup), OperationOptions.Unsafe);
      // Per their docs, EvaluateAsync and EvaluateByProperty work only in Formulas mode and return
      // an error otherwise. Neither stores its result.
      EvaluateAsync = RegisterOperationMeta(nameof(EvaluateAsync), OperationOptions.None);
      // Per its doc, copying is refused for an incomplete formula, and the comments folder is not
      // copied.
      CopyToByFormulaGroupAndNameOfCopy = RegisterOperationMeta(nameof(CopyToByFormulaGroupAndNameOfCopy), OperationOptions.Unsafe);
      EvaluateByProperty = RegisterOperationMeta(nameof(EvaluateByProperty), OperationOptions.None);
    }
    #endregion //Конструктор

    #region Свойство: Тело формулы
    /// <summary>
    /// Тело формулы
    /// </summary>
    /// <remarks>
    /// Определяет строку текста, содержащегося внутри блока формулы. Значение свойства представляет собой код выражения на основе синтаксиса языка C#.
    /// 
    /// Тип возвращаемого значения: Строка
    /// </remarks>
    public AttributeMeta Body { get; }
    #endregion //Свойство: Тело формулы

    #region Коллекция: Формальные параметры
    /// <summary>
    /// Формальные параметры
    /// </summary>
    /// <remarks>
    /// Возвращает коллекцию формальных параметров, включая ссылки на те формальные параметры, которые формируются при помощи указателей и не пересекаются.
    /// Порядок параметров (значение свойства FormulaParameter::Position) начинается с нуля. Положение параметра не должно дублироваться и не должно содержать "пробелов", т.е. всегда должен быть параметр с положением 0, затем для положения 1 и т.д.
    /// 
    /// Тип элементов коллекции: Объект
    /// </remarks>
    public CollectionMeta Parameters { get; }
    #endregion //Коллекция: Формальные параметры

    #region Коллекция: Всех назначений
    /// <summary>
    /// Всех назначений
    /// 
    /// Тип элементов коллекции: Объект
    /// </summary>
    public CollectionMeta AllAppointers { get; }
    #endregion //Коллекция: Всех назначений
    
    #region Свойство: Группа-владелец
    /// <summary>
    /// Группа-владелец
    /// </summary>
    /// <remarks>
    /// Определяет группу - владельца формулы.
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public AttributeMeta OwnerGroup { get; }
    #endregion //Свойство: Группа-владелец

    #region Метод: CreateParameterByNameAndBodyAndIdAndStorageType
    /// <summary>
    /// Создать параметр; перегрузка 2
    /// </summary>
    /// <remarks>
    /// Метод создает формальный параметр формулы из указанных данных и возвращает созданный объект. Позиция параметра в формуле задается, как значение свойства FormulaParameter::Position
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public OperationMeta CreateParameterByNameAndBodyAndIdAndStorageType {get;}
    #endregion //Метод: CreateParameterByNameAndBodyAndIdAndStorageType

    #region Метод: CanMoveToByDestinationGroup
    /// <summary>
    /// Можно переместить на цель группы
    /// </summary>
    /// <remarks>
    /// Метод возвращает значение Истина, если перемещение в новую группу допустимо (допустимо при условии отсутствия невалидных свойств формулы), иначе Ложь.
    /// 
    /// Тип возвращаемого значения: Логическое
    /// </remarks>
    public OperationMeta CanMoveToByDestinationGroup {get;}
    #endregion //Метод: CanMoveToByDestinationGroup

    #region Метод: MoveToByDestinationGroup
    /// <summary>
    /// Переместить на цель группы
    /// </summary>
    /// <remarks>
    /// Метод выполняет перемещение формулы в указанную группу формул (в новую группу). Возможны случаи, когда перемещение не выполняется, но никакие события об ошибке или исключения не генерируются. Это обусловлено невалидностью тела формулы и, как следствие, невалидностью ссылок формальных параметров. При этом формула остается в исходной группе, но однозначно содержит свойства, показывающие, что она невалидна. Следует проверять значения свойств каждый раз после выполнения (сохранения) тела формулы с помощью метода этого объекта - Репозиторий открытого объекта::Сохранить (Repository:Save).
    /// 
    /// Тип возвращаемого значения: Пусто
    /// </remarks>
    public OperationMeta MoveToByDestinationGroup {get;}
    #endregion //Метод: MoveToByDestinationGroup

    #region Метод: EvaluateAsync
    /// <summary>
    /// Вычислить асинхронно
    /// </summary>
    /// <remarks>
    /// Метод вычисляет результат формулы (значение ее тела) без сохранения в объектах-вычислениях (формулах). Метод доступен только на время, когда текущий режим - Формулы. В противном случае метод возвращает ошибку.
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public OperationMeta EvaluateAsync {get;}
    #endregion //Метод: EvaluateAsync

    #region Метод: CopyToByFormulaGroupAndNameOfCopy
    /// <summary>
    /// Копировать на цель формула группы и имя копии
    /// </summary>
    /// <remarks>
    /// Метод создает новую формулу из содержимого текущей и возвращает созданный объект "копия формулы". В новую формулу копируются необходимые параметры, но не копируются папка комментариев. 
    /// 
    /// Метод не может быть использован при обращении к недостроенной формуле.
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public OperationMeta CopyToByFormulaGroupAndNameOfCopy {get;}
    #endregion //Метод: CopyToByFormulaGroupAndNameOfCopy

    #region Метод: EvaluateByProperty
    /// <summary>
    /// Вычислить по свойству
    /// </summary>
    /// <remarks>
    /// Метод выполняет вычисление формулы, заданной (свойство AppointedFormula) для Объектного свойства. Метод доступен только на время, когда текущий режим - Формулы. В противном случае метод возвращает ошибку.
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public OperationMeta EvaluateByProperty {get;}
    #endregion //Метод: EvaluateByProperty

  }
  #endregion //Класс: FormulaMeta
}
