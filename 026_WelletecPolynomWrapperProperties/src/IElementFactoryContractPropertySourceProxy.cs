using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.Properties
{
  /// <summary>
  /// Статический класс, позволяющий получить доступ к отображениям элемента
  /// </summary>
  public static class IElementFactoryContractPropertySourceProxy
  {
    #region Role
    /// <summary>
    /// Интерфейсный тип, описывающий отображения элемента.
    /// Информация о доступных членах и возможности манипулирования флагами видимости для свойств/ассоциаций.
    /// </summary>
    public static IRunTimeInterface RunTimeInterface()
    {
      // Fixed identifier for this interface; unlike the other proxies, its roles start at the head
      // of the member list.
      return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("0e025fee-30c6-47f8-7c48-62a0a5e59af6"));
    }
    /// <summary>
    ///  Фабрика элементов
    /// </summary>
    public static IRunTimeRole RoleElementFactory
    {
      // Index 0 is the first member; an empty member list makes the indexer throw rather than
      // return null.
      get { return (IRunTimeRole)RunTimeInterface().AllMembers[0]; }
    }
    /// <summary>
    ///  Фабрика элементов
    /// </summary>
    public static IRunTimeRole RoleLocationContractPropertySource
    {
      // This role shares the summary of the one at index 0 but is the second member; the property
      // name tells them apart.
      get { return (IRunTimeRole)RunTimeInterface().AllMembers[1]; }
    }
    #endregion Role
  } // IElementFactoryContractPropertySourceProxy
} // Welletec.Polynom.Wrapper.Properties
