using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.Properties
{
  /// <summary>
  /// Статический класс, позволяющий получить доступ к отображениям элемента
  /// </summary>
  public static class IViewpointFactoryTableRowDataProxy
  {
    #region Attribute
    /// <summary>
    /// Интерфейсный тип, описывающий отображения элемента.
    /// Информация о доступных членах и возможности манипулирования флагами видимости для свойств/ассоциаций.
    /// </summary>
    public static IRunTimeInterface RunTimeInterface()
    {
      // Each property access calls this lookup again, so the identifier must resolve to the
      // viewpoint table row interface whenever it is read.
      return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("e5edcd22-aa9d-8c00-ef7b-903c9956e29a"));
    }
    /// <summary>
    ///  Код для вычисления
    /// </summary>
    public static IRunTimeAttribute AttributeInnerCode
    {
      // The attribute sits at index 14, immediately before the role at 15; the cast to
      // IRunTimeAttribute fails if that position holds a role instead.
      get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[14]; }
    }
    #endregion Attribute
    #region Role
    /// <summary>
    ///  Таблица
    /// </summary>
    public static IRunTimeRole RoleViewpointFactoryTable
    {
      // Depends on the same ordering as the attribute above: the role must stay at index 15.
      get { return (IRunTimeRole)RunTimeInterface().AllMembers[15]; }
    }
    #endregion Role
  } // IViewpointFactoryTableRowDataProxy
} // Welletec.Polynom.Wrapper.Properties
