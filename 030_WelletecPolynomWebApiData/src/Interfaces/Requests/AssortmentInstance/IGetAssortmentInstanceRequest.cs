using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.AssortmentInstance;

/// <summary>
/// Запрос на получение экземпляров сортамента.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Requests.AssortmentInstance.GetAssortmentInstanceRequest))]
public interface IGetAssortmentInstanceRequest : IWebApiRequest
{
    /// <summary>
    /// Материал.
    /// </summary>
    IIdentifiableObject Material { get; set; }

    /// <summary>
    /// Типоразмер.
    /// </summary>
    IIdentifiableObject StandardSize { get; set; }
}
