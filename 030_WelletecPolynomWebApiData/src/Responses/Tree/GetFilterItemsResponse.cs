using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Base;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Tree;
using Welletec.Polynom.Web.Api.Data.Responses.Base;

namespace Welletec.Polynom.Web.Api.Data.Responses.Tree;

public class GetFilterItemsResponse : WebApiResponse, IGetFilterItemsResponse
{
    public List<IClassificationTreeFilterItem> Groups { get; set; } = new();
    public List<IClassificationTreeFilterItem> Elements { get; set; } = new();
}
