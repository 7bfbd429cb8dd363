using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Assortment;

/// <summary>
/// Запрос на получение сортамента.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Requests.Assortment.GetAssortmentRequest))]
public interface IGetAssortmentRequest : IWebApiRequest
{
    /// <summary>
    /// Материал.
    /// </summary>
    IIdentifiableObject Material { get; set; }

    /// <summary>
    /// Строка фильтрации.
    /// </summary>
    string FilterString { get; set; }
}
