using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.Properties
{
  /// <summary>
  /// Статический класс, позволяющий получить доступ к отображениям элемента
  /// </summary>
  public static class IViewpointFactoryTableDataProxy
  {
    #region Role
    /// <summary>
    /// Интерфейсный тип, описывающий отображения элемента.
    /// Информация о доступных членах и возможности манипулирования флагами видимости для свойств/ассоциаций.
    /// </summary>
    public static IRunTimeInterface RunTimeInterface()
    {
      // The identifier is parsed on every call; it must stay a valid GUID literal or Guid.Parse
      // throws FormatException at runtime.
      return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("db921dde-db63-9f34-e738-a17346eb15c3"));
    }
    /// <summary>
    ///  Строки
    /// </summary>
    public static IRunTimeRole RoleViewpointFactoryTableRows
    {
      // Only the member at index 7 is exposed; the cast assumes that position holds a role in the
      // model's member list.
      get { return (IRunTimeRole)RunTimeInterface().AllMembers[7]; }
    }
    #endregion Role
  } // IViewpointFactoryTableDataProxy
} // Welletec.Polynom.Wrapper.Properties
