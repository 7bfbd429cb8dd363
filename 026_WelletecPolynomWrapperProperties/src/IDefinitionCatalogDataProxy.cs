using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;

/// <summary>
/// Доступ к интерфейсу DefinitionCatalogData
/// </summary>
public static class IDefinitionCatalogDataProxy
{
    /// <summary>
    /// Служебное свойство. Возвращает run-time интерфейс 'DefinitionCatalogData' по его нормализованному имени 'DefinitionCatalogData'
    /// </summary>
    public static IRunTimeInterface RunTimeInterface() => 
        RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("1509dace-8464-5193-359a-400a559391d5"));
}
