/*
 * Pages through the standard sizes of an assortment. Paging members come from IPaginatedRequest,
 * and an optional IStandardsizeFilter carries the filter parameters.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.StandardSizes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.StandardSizes;

/// <summary>
/// Both Assortment and Filter are nullable, so a request may leave either out.
/// GetStandardSizeRequest is written with its own contract and no type discriminator.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(GetStandardSizeRequest))]
public interface IGetStandardSizeRequest : IPaginatedRequest, IWebApiRequest
{
    /// <summary>
    /// Идентификатор сортамента
    /// </summary>
    IIdentifiableObject? Assortment { get; set; }
    /// <summary>
    /// Параметры фильтрации
    /// </summary>
    IStandardsizeFilter? Filter { get; set; }
}
