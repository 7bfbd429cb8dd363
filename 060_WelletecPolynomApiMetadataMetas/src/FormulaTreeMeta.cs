using System;
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
  #region Класс: FormulaTreeMeta
  /// <summary>
  /// Библиотека формул - обозреватель
  /// </summary>
  public class FormulaTreeMeta : TreeMeta
  {
    #region Конструктор
    /// <summary>
    /// The formula library browser adds only the Options attribute to the tree base.
    /// </summary>
    public FormulaTreeMeta(ObjectType objectType) 
      : 
      base(objectType)
    {
      // Options is an integer that combines state persistence, behavior descriptors and nesting
      // level.
      Options = RegisterAttributeMeta(nameof(Options), MemberTypes.Attribute);
    }
    #endregion //Конструктор

    #region Свойство: Опции
    /// <summary>
    /// Опции
    /// </summary>
    /// <remarks>
    /// Определяет, нужно ли сохранить состояние обозревателя между сеансами, дополнительные описатели поведения для операций и уровень вложений обозревателя. 
    /// 
    /// Тип возвращаемого значения: Целое
    /// </remarks>
    public AttributeMeta Options { get; }
    #endregion //Свойство: Опции

  }
  #endregion //Класс: FormulaTreeMeta
}
