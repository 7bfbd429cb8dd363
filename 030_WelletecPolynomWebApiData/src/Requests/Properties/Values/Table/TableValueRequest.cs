using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Properties.Values.Table;

/// <inheritdoc cref="ITableValueRequest"/>
public class TableValueRequest : WebApiRequest, ITableValueRequest
{
    /// <inheritdoc/>
    public List<IIdentifiableObject>? Columns { get; set; } = new();

    /// <inheritdoc/>
    public List<ITablePropertyRowRequest>? Rows{ get; set; } = new();
}
