using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.AllPartSizes;

namespace Welletec.Polynom.Web.Api.Data.Models.AllPartSizes;

public class TableFilter : ITableFilter
{
    public string PropertyCode { get; set; }
    public int ObjectId { get; set; }
}
