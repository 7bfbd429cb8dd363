using Welletec.Polynom.Web.Api.Data.Requests.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Table;

/// <summary>
/// Does not extend IWebApiRequest. Inherit set to true drops the override, while false creates one;
/// deserialises as SetInheritanceSettings.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(SetInheritanceSettings))]
public interface ISetInheritanceSettings
{
    /// <summary>
    /// Идентификатор объекта структуры
    /// </summary>
    IIdentifiableObject StructureItem { get; set; }
    /// <summary>
    /// Признак применения наследования настроек. Если признак false - настройки переопределяются для объекта структуры,
    /// если призак true - настройки переноопределения удаляются
    /// </summary>
    bool Inherit { get; set; }
}
