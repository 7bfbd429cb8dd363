/*
 * Requests the creation of a standard size in an assortment. It takes an optional assortment
 * identifier and a nested element-with-values creation request for the size's characteristic
 * values.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element;
using Welletec.Polynom.Web.Api.Data.Requests.StandardSizes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.StandardSizes;

/// <summary>
/// StandartsizeValue is declared non-nullable, while Assortment may be null.
/// CreateStandardsizeRequest is serialized with its own properties and no discriminator.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(CreateStandardsizeRequest))]
public interface ICreateStandardsizeRequest : IWebApiRequest
{
    /// <summary>
    /// Идентификатор сортамента
    /// </summary>
    IIdentifiableObject? Assortment { get; set; }

    /// <summary>
    /// Параметры характеристики стандартоподобия
    /// </summary>
    ICreateElementWithValuesRequest StandartsizeValue { get; set; }
}
