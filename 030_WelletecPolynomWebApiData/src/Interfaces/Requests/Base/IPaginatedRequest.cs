using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

/// <summary>
/// Paging request. A PageSize of zero or below asks for everything, so a page number only matters
/// when the size is positive.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Requests.Base.PaginatedRequest))]
public interface IPaginatedRequest : IWebApiRequest
{
    /// <summary>
    /// Номер запрашиваемой страницы.
    /// </summary>
    int PageNumber { get; set; }

    /// <summary>
    /// Размер запрашиваемой страницы. 
    /// Если не указано или указано <= 0, то вернуть все.
    /// </summary>
    int PageSize { get; set; }
}
