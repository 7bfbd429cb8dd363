using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Assortment;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Assortment;

public class LinkMaterialsRequest : WebApiRequest, ILinkMaterialsRequest
{
    public IIdentifiableObject Assortment { get; set; }
    public List<IIdentifiableObject> Materials { get; set; } = new();
    public IIdentifiableObject StandardSpecificationsDocument { get; set; }
}
