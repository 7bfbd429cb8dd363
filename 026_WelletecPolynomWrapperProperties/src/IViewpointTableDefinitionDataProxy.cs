using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.Properties
{
  /// <summary>
  /// Статический класс, позволяющий получить доступ к отображениям элемента
  /// </summary>
  public static class IViewpointTableDefinitionDataProxy
  {
    #region Role
    /// <summary>
    /// Интерфейсный тип, описывающий отображения элемента.
    /// Информация о доступных членах и возможности манипулирования флагами видимости для свойств/ассоциаций.
    /// </summary>
    public static IRunTimeInterface RunTimeInterface()
    {
      // Fixed identifier of the viewpoint table definition interface; the lookup is repeated on
      // each access to the role below.
      return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("c485bf6a-4584-f728-aa29-5e41bf36b1f4"));
    }
    /// <summary>
    ///  Фабрика элементов
    /// </summary>
    public static IRunTimeRole RoleElementFactory
    {
      // Index 13 is the position of the element factory role in this interface's member list; the
      // cast fails if the member there is not a role.
      get { return (IRunTimeRole)RunTimeInterface().AllMembers[13]; }
    }
    #endregion Role
  } // IViewpointTableDefinitionDataProxy
} // Welletec.Polynom.Wrapper.Properties
