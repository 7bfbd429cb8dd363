using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;

/// <summary>
/// Доступ к интерфейсу DefinitionsSecurityData
/// </summary>
public static class IDefinitionsSecurityDataProxy
{
    /// <summary>
    /// Служебное свойство. Возвращает run-time интерфейс 'DefinitionsSecurityData' по его нормализованному имени 'DefinitionsSecurityData'
    /// </summary>
    public static IRunTimeInterface RunTimeInterface() => 
        RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("e3bdc52b-7bc8-89f9-75c9-429f74aa96ac"));

    /// <summary>
    /// Роль RoleDefinitionRights при получении значений свойств.
    /// </summary>
    public static IRunTimeRole RoleDefinitionRights => 
        (IRunTimeRole)RunTimeInterface().AllMembers[0];
}
