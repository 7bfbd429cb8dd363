using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Properties.Values.Table;

/// <inheritdoc cref="ITableCellValueRequest"/>
public class TableCellValueRequest : WebApiRequest, ITableCellValueRequest
{
    /// <inheritdoc/>
    public IIdentifiableObject? Value { get; set; }

    /// <inheritdoc/>
    public int Row { get; set; }

    /// <inheritdoc/>
    public int Column { get; set; }
}
