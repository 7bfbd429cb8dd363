using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.AssortmentInstance;

/// <summary>
/// Запрос на создание экземпляра сортамента.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Requests.AssortmentInstance.CreateAssortmentInstanceRequest))]
public interface ICreateAssortmentInstanceRequest : IWebApiRequest
{
    /// <summary>
    /// Идентификатор сортамента.
    /// </summary>
    IIdentifiableObject Assortment { get; set; }

    /// <summary>
    /// Идентификатор материала.
    /// </summary>
    IIdentifiableObject Material { get; set; }

    /// <summary>
    /// Идентификатор типоразмера.
    /// </summary>
    IIdentifiableObject StandardSize { get; set; }

    /// <summary>
    /// Данные по экземпляру сортамента.
    /// </summary>
    ICreateElementWithValuesRequest AssortmentInstanceData { get; set; }
}
