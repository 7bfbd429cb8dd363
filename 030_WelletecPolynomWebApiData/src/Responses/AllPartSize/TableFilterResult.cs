using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.AllPartSize;

namespace Welletec.Polynom.Web.Api.Data.Responses.AllPartSize;

public class TableFilterResult : ITableFilterResult
{
    public string TableAbsoluteCode { get; set; }
    public Dictionary<string, List<IIdentifiableObject>> ColumnValues { get; set; }
}
