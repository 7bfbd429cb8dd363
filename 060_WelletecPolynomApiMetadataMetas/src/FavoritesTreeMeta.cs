using System;
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
  #region Класс: FavoritesTreeMeta
  /// <summary>
  /// Обозреватель избранного
  /// </summary>
  public class FavoritesTreeMeta : TreeMeta
  {
    #region Конструктор
    /// <summary>
    /// The favorites browser adds only the Options attribute to the tree base.
    /// </summary>
    public FavoritesTreeMeta(ObjectType objectType) 
      : 
      base(objectType)
    {
      // Options is an integer that combines state persistence between sessions, behavior
      // descriptors and nesting level.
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
  #endregion //Класс: FavoritesTreeMeta
}
