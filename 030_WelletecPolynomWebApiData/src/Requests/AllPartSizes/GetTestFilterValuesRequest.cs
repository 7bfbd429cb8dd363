using Welletec.Polynom.Web.Api.Data.Interfaces.Models.AllPartSizes;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.AllPartSizes;

namespace Welletec.Polynom.Web.Api.Data.Requests.AllPartSizes;

public class GetTestFilterValuesRequest : IGetTestFilterValuesRequest
{
    public string TableAbsoluteCode { get; set; }
    public List<ITableFilter> Filters { get; set; } = new();
}
