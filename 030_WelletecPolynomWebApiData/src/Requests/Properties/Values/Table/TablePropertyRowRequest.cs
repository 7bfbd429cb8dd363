using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Properties.Values.Table;

/// <inheritdoc cref="ITablePropertyRowRequest"/>
public class TablePropertyRowRequest : WebApiRequest, ITablePropertyRowRequest
{
    /// <inheritdoc/>
    public List<IIdentifiableObject> CellValues { get; set; } = new();
}
