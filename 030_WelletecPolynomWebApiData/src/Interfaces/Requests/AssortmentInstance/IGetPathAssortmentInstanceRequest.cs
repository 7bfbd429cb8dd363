using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.AssortmentInstance;

/// <summary>
/// Запрос на получение пути для экземпляра сортамента.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Requests.AssortmentInstance.GetPathAssortmentInstanceRequest))]
public interface IGetPathAssortmentInstanceRequest : IWebApiRequest
{
    /// <summary>
    /// Идентификатор сортамента.
    /// </summary>
    IIdentifiableObject Assortment { get; set; }

    /// <summary>
    /// Идентификатор материала.
    /// </summary>
    IIdentifiableObject Material { get; set; }
}
