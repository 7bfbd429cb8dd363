using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.Properties
{
  /// <summary>
  /// Статический класс, позволяющий получить доступ к отображениям элемента
  /// </summary>
  public static class IElementFactoryDataProxy
  {
    #region Role
    /// <summary>
    /// Интерфейсный тип, описывающий отображения элемента.
    /// Информация о доступных членах и возможности манипулирования флагами видимости для свойств/ассоциаций.
    /// </summary>
    public static IRunTimeInterface RunTimeInterface()
    {
      // The interface is looked up by this fixed identifier on every call, and no result is
      // cached; the identifier must match the one the runtime model registers for this interface.
      return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("5463fcd9-29e9-53b1-0792-c658c4594f8b"));
    }
    /// <summary>
    ///  Таблицы элементов
    /// </summary>
    public static IRunTimeRole RoleElementFactoryTables
    {
      // Roles are taken by position in AllMembers, so indices 3 to 7 must follow the model's
      // member order; a reordered model makes the cast fail or return the wrong role.
      get { return (IRunTimeRole)RunTimeInterface().AllMembers[3]; }
    }
    /// <summary>
    ///  Определения таблицы отображений в ракурсах
    /// </summary>
    public static IRunTimeRole RoleTemplateViewpointTableDefinitions
    {
      get { return (IRunTimeRole)RunTimeInterface().AllMembers[4]; }
    }
    /// <summary>
    ///  Группы
    /// </summary>
    public static IRunTimeRole RoleGroup
    {
      get { return (IRunTimeRole)RunTimeInterface().AllMembers[5]; }
    }
    /// <summary>
    ///  Примечания
    /// </summary>
    public static IRunTimeRole RoleLocationContractPropertySource
    {
      // This role and the one at index 7 share the same summary text but are distinct members at
      // separate positions.
      get { return (IRunTimeRole)RunTimeInterface().AllMembers[6]; }
    }
    /// <summary>
    ///  Примечания
    /// </summary>
    public static IRunTimeRole RoleElementFactoryContractPropertySource
    {
      get { return (IRunTimeRole)RunTimeInterface().AllMembers[7]; }
    }
    #endregion Role
  } // IElementFactoryDataProxy
} // Welletec.Polynom.Wrapper.Properties
