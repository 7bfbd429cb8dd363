using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.Properties
{
  /// <summary>
  /// Статический класс, позволяющий получить доступ к отображениям элемента
  /// </summary>
  public static class IElementFactoryTableDataProxy
  {
    #region Attribute
    /// <summary>
    /// Интерфейсный тип, описывающий отображения элемента.
    /// Информация о доступных членах и возможности манипулирования флагами видимости для свойств/ассоциаций.
    /// </summary>
    public static IRunTimeInterface RunTimeInterface()
    {
      // Every property in this class repeats this lookup, and each index below is resolved against
      // the member list it returns.
      return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("c900038b-bba1-af18-cfdb-787c113d5245"));
    }
    /// <summary>
    ///  Префикс
    /// </summary>
    public static IRunTimeAttribute AttributePrefix
    {
      // The prefix attribute is at index 12, with the roles following at 13 to 16; a model change
      // that inserts a member shifts all of them.
      get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[12]; }
    }
    #endregion Attribute
    #region Role
    /// <summary>
    ///  Фабрика элементов
    /// </summary>
    public static IRunTimeRole RoleElementFactory
    {
      get { return (IRunTimeRole)RunTimeInterface().AllMembers[13]; }
    }
    /// <summary>
    ///  Строки
    /// </summary>
    public static IRunTimeRole RoleElementFactoryTableRows
    {
      get { return (IRunTimeRole)RunTimeInterface().AllMembers[14]; }
    }
    /// <summary>
    ///  Примечания
    /// </summary>
    public static IRunTimeRole RoleCoreContractPropertySource
    {
      // Indices 15 and 16 carry the same summary text yet refer to different roles, so the
      // property name, not the comment, identifies which one is read.
      get { return (IRunTimeRole)RunTimeInterface().AllMembers[15]; }
    }
    /// <summary>
    ///  Примечания
    /// </summary>
    public static IRunTimeRole RoleElementFactoryTableContractPropertySource
    {
      get { return (IRunTimeRole)RunTimeInterface().AllMembers[16]; }
    }
    #endregion Role
  } // IElementFactoryTableDataProxy
} // Welletec.Polynom.Wrapper.Properties
