using System;
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
  #region Класс: EvaluationPropertyInfoMeta
  /// <summary>
  /// Оценка свойства
  /// </summary>
  public class EvaluationPropertyInfoMeta : ApiObjectMeta
  {
    #region Конструктор
    /// <summary>
    /// The descriptor for the result of evaluating a property. It carries the configured formula,
    /// the formula actually chosen after appointment checks, and a flag for deferring to the
    /// owner's value.
    /// </summary>
    public EvaluationPropertyInfoMeta(ObjectType objectType) 
      : 
      base(objectType)
    {
      // Formula and AppointedFormula are registered as RoleDefault rather than Attribute.
      // UsePropertyValue is registered as a plain attribute.
      Formula = RegisterAttributeMeta(nameof(Formula), MemberTypes.RoleDefault);
      AppointedFormula = RegisterAttributeMeta(nameof(AppointedFormula), MemberTypes.RoleDefault);
      UsePropertyValue = RegisterAttributeMeta(nameof(UsePropertyValue), MemberTypes.Attribute);
    }
    #endregion //Конструктор

    #region Свойство: Формула
    /// <summary>
    /// Формула
    /// </summary>
    /// <remarks>
    /// Определяет формулу, вычисленное значение которой является результатом выполнения метода Оценить (Evaluate).
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public AttributeMeta Formula { get; }
    #endregion //Свойство: Формула

    #region Свойство: Вызываемая формула
    /// <summary>
    /// Вызываемая формула
    /// </summary>
    /// <remarks>
    /// Возвращает формулу, вычисленное значение которой является результатом выполнения метода Оценить (Evaluate).
    /// Выполняется проверка назначений: если для формулы необходимо определить использование формулы из владельца или соглашения, 
    /// то соответствующая формула сохраняется в этом свойстве.
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public AttributeMeta AppointedFormula { get; }
    #endregion //Свойство: Вызываемая формула

    #region Свойство: Использовать значение свойства владельца?
    /// <summary>
    /// Использовать значение свойства владельца?
    /// </summary>
    /// <remarks>
    /// Возвращает значение Истина, если необходимо идти в свойство владельца за значением, иначе Ложь.
    /// 
    /// Тип возвращаемого значения: Логическое
    /// </remarks>
    public AttributeMeta UsePropertyValue { get; }
    #endregion //Свойство: Использовать значение свойства владельца?
  }
  #endregion //Класс: EvaluationPropertyInfoMeta
}
