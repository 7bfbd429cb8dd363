using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Formula;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Formula;

/// <inheritdoc />
public class GetRecentPaginatedRequest : PaginatedRequest, IGetRecentPaginatedRequest
{
    /// <inheritdoc />
    public IIdentifiableObject? EvaluatedAttribute { get; set; }

    /// <inheritdoc />
    public string? FilterString { get; set; }
}
