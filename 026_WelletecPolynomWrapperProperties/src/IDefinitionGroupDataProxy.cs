using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;

/// <summary>
/// Доступ к интерфейсу DefinitionGroupData
/// </summary>
public static class IDefinitionGroupDataProxy
{
    /// <summary>
    /// Служебное свойство. Возвращает run-time интерфейс 'DefinitionGroupData' по его нормализованному имени 'DefinitionGroupData'
    /// </summary>
    public static IRunTimeInterface RunTimeInterface() => 
        RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("7eaa91c3-009e-0208-e12a-871f5aaea1a7"));

    /// <summary>
    /// Роль RoleDefinitions при получении значений свойств.
    /// </summary>
    public static IRunTimeRole RoleDefinitions => 
        (IRunTimeRole)RunTimeInterface().AllMembers[12];
}
