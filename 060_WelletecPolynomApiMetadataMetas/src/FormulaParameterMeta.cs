using System;
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
  #region Класс: FormulaParameterMeta
  /// <summary>
  /// Формальный параметр
  /// </summary>
  /// <remarks>
  /// Объект формальных параметров формулы данной группы.
  /// </remarks>
  public class FormulaParameterMeta : ApiObjectMeta
  {

    #region Конструктор
    /// <summary>
    /// A formal parameter of a formula. It is deletable and has an id and a changeable name.
    /// </summary>
    public FormulaParameterMeta(
      ObjectType objectType,
      IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta,
      IntfAbleToHaveNameMeta intfAbleToHaveNameMeta,
      IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta,
      IntfAbleToHaveIdMeta intfAbleToHaveIdMeta) 
      : 
      base(objectType)
    {
      RegisterInterface<IntfAbleToHaveChangeableNameMeta>(intfAbleToHaveChangeableNameMeta);
      RegisterInterface<IntfAbleToHaveNameMeta>(intfAbleToHaveNameMeta);
      RegisterInterface<IntfDeleteableApiObjectMeta>(intfDeleteableApiObjectMeta);
      RegisterInterface<IntfAbleToHaveIdMeta>(intfAbleToHaveIdMeta);

      // Body holds a reference to the object used during evaluation. For parameters created by
      // pointer, it can follow LastAppointer or LastNotNullAppointer.
      Body = RegisterAttributeMeta(nameof(Body), MemberTypes.Attribute);
      // Position is a DerivedAttribute and is computed from the parameter's place in its formula.
      // Per its doc, it is undefined when the parameter belongs to no formula.
      Position = RegisterAttributeMeta(nameof(Position), MemberTypes.DerivedAttribute);
      Formula = RegisterAttributeMeta(nameof(Formula), MemberTypes.Role);

    }
    #endregion //Конструктор

    #region Свойство: Тело формулы
    /// <summary>
    /// Тело формулы
    /// </summary>
    /// <remarks>
    /// Возвращает тело формальных параметров, которое содержит ссылку на объект, используемый при вычислении формулы. 
    /// 
    /// Тело формального параметра, созданного при помощи указателя, содержит ссылку на другой объект в  соответствии с выбранным при создании указателем (один из параметров его фабрики - Фабрика формальных параметров::Создать указатель), что позволяет ссылке этого свойства зависеть от формулы или назначения, определяемого в свойстве LastAppointer или LastNotNullAppointer или определяемого пользователем (для формул небиблиотечных типов).
    /// В случае задания формулы централизованной библиотеки, значения формальных параметров должны залочиться для изменения.
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public AttributeMeta Body { get; }
    #endregion //Свойство: Тело формулы
    
    #region Свойство: Индекс
    /// <summary>
    /// Индекс
    /// </summary>
    /// <remarks>
    /// Возвращает положение формального параметра на текущей формуле. Значение свойства не определено в случае, если формальный параметр не принадлежит формуле.
    /// 
    /// Тип возвращаемого значения: Строка
    /// </remarks>
    public AttributeMeta Position { get; }
    #endregion //Свойство: Индекс

    #region Свойство: Формула
    /// <summary>
    /// Формула
    /// </summary>
    /// <remarks>
    /// Возвращает формулу, которой принадлежит этот формальный параметр.
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public AttributeMeta Formula { get; }
    #endregion //Свойство: Формула

  }
  #endregion //Класс: FormulaParameterMeta
}
