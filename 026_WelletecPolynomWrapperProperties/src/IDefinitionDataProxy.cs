using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;

/// <summary>
/// Доступ к интерфейсу DefinitionData
/// </summary>
public static class IDefinitionDataProxy
{
    /// <summary>
    /// Служебное свойство. Возвращает run-time интерфейс 'DefinitionData' по его нормализованному имени 'DefinitionData'
    /// </summary>
    public static IRunTimeInterface RunTimeInterface() => 
        RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("5afce914-37df-99ac-fe88-5f85958fb0ce"));
}
