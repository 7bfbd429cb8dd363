using System;
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
  #region Класс: EnumWithDescriptionPropertyValueMeta
  /// <summary>
  /// Значение свойства: перечисление с описанием
  /// </summary>
  public class EnumWithDescriptionPropertyValueMeta : PropertyValueMeta
  {
    #region Конструктор
    /// <summary>
    /// A property value descriptor that adds only two attributes on top of the base property value
    /// members.
    /// </summary>
    public EnumWithDescriptionPropertyValueMeta(ObjectType objectType) 
      : 
      base(objectType)
    {
      // Value and IsNull are both flagged MemberTypes.Undefined in addition to Attribute. The
      // documented empty value covers both null and an empty string, so IsNull must treat the two
      // alike.
      Value = RegisterAttributeMeta(nameof(Value), MemberTypes.Attribute | MemberTypes.Undefined);
      IsNull = RegisterAttributeMeta(nameof(IsNull), MemberTypes.Attribute | MemberTypes.Undefined);
    }
    #endregion //Конструктор

    #region Свойство: Значение
    /// <summary>
    /// Значение
    /// 
    /// Тип возвращаемого значения: Объект
    /// </summary>
    public AttributeMeta Value { get; }
    #endregion //Свойство: Значение

    #region Свойство: Является ли значение пустым?
    /// <summary>
    /// Является ли значение пустым?
    /// </summary>
    /// <remarks>
    /// Возвращает значение Истина, если значение свойства пусто, иначе Ложь.
    /// Пустое значение - null или пустая строка.
    /// 
    /// Тип возвращаемого значения: Логическое
    /// </remarks>
    public AttributeMeta IsNull { get; }
    #endregion //Свойство: Является ли значение пустым?

  }
  #endregion //Класс: EnumWithDescriptionPropertyValueMeta
}
