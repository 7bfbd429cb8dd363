using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;

/// <summary>
/// Доступ к интерфейсу CatalogedDefinitionData
/// </summary>
public static class ICatalogedDefinitionDataProxy
{
    /// <summary>
    /// Служебное свойство. Возвращает run-time интерфейс 'CatalogedDefinitionData' по его нормализованному имени 'CatalogedDefinitionData'
    /// </summary>
    public static IRunTimeInterface RunTimeInterface() => 
        RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("32ce5c75-e0eb-153a-9de5-dcf75f5c3cb9"));

    /// <summary>
    /// Роль RoleOwnerNode при получении значений свойств.
    /// </summary>
    public static IRunTimeRole RoleOwnerNode => 
        (IRunTimeRole)RunTimeInterface().AllMembers[6];
}
