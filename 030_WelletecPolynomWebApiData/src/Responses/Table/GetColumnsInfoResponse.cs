using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Table;

namespace Welletec.Polynom.Web.Api.Data.Responses.Table;

public class GetColumnsInfoResponse : IGetColumnsInfoResponse
{
    public List<ITableContract> Contracts { get; set; } = new();
}
