using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;

/// <summary>
/// Доступ к интерфейсу DefinitionRightData
/// </summary>
public static class IDefinitionRightDataProxy
{
    /// <summary>
    /// Служебное свойство. Возвращает run-time интерфейс 'DefinitionRightData' по его нормализованному имени 'DefinitionRightData'
    /// </summary>
    public static IRunTimeInterface RunTimeInterface() => 
        RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("06bbbc96-a39c-afc7-857a-d3058e21af98"));

    /// <summary>
    /// Роль RoleDefinitionSecurity при получении значений свойств.
    /// </summary>
    public static IRunTimeRole RoleDefinitionSecurity => 
        (IRunTimeRole)RunTimeInterface().AllMembers[0];

    /// <summary>
    /// Роль RoleSubject при получении значений свойств.
    /// </summary>
    public static IRunTimeRole RoleSubject => 
        (IRunTimeRole)RunTimeInterface().AllMembers[1];
}
