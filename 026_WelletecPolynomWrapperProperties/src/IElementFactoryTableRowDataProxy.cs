using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.Properties
{
  /// <summary>
  /// Статический класс, позволяющий получить доступ к отображениям элемента
  /// </summary>
  public static class IElementFactoryTableRowDataProxy
  {
    #region Attribute
    /// <summary>
    /// Интерфейсный тип, описывающий отображения элемента.
    /// Информация о доступных членах и возможности манипулирования флагами видимости для свойств/ассоциаций.
    /// </summary>
    public static IRunTimeInterface RunTimeInterface()
    {
      // Each property below calls RunTimeInterface again, so every access repeats the lookup by
      // this identifier.
      return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("6fa4c725-b245-b3cf-8f4e-8de54a07c6aa"));
    }
    /// <summary>
    ///  Уникальный идентификатор
    /// </summary>
    public static IRunTimeAttribute AttributeGuid
    {
      // Index 15 is the only attribute here; the roles follow directly at 16 to 18, so adding a
      // member before them shifts every index.
      get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[15]; }
    }
    #endregion Attribute
    #region Role
    /// <summary>
    ///  Таблица элементов
    /// </summary>
    public static IRunTimeRole RoleElementFactoryTable
    {
      // The cast throws InvalidCastException if the member at this position is not a role, for
      // example after the model changes.
      get { return (IRunTimeRole)RunTimeInterface().AllMembers[16]; }
    }
    /// <summary>
    ///  Таблица ракурса 2d
    /// </summary>
    public static IRunTimeRole RoleViewpoint2dFactoryTable
    {
      // The 2d and 3d viewpoint tables sit at adjacent positions 17 and 18; swapping them in the
      // model would silently swap these properties.
      get { return (IRunTimeRole)RunTimeInterface().AllMembers[17]; }
    }
    /// <summary>
    ///  Таблица ракурса 3d
    /// </summary>
    public static IRunTimeRole RoleViewpoint3dFactoryTable
    {
      get { return (IRunTimeRole)RunTimeInterface().AllMembers[18]; }
    }
    #endregion Role
  } // IElementFactoryTableRowDataProxy
} // Welletec.Polynom.Wrapper.Properties
