/*
 * Carries the inherited identifier and a nullable ITableValueRequest, whose Columns and Rows lists
 * hold the table; null sends no table.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values.Table;
using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Properties.Values;

public class TablePropertyValueRequest : IdentifierRequest, ITablePropertyValueRequest
{
    public ITableValueRequest? Value { get; set; }
}
