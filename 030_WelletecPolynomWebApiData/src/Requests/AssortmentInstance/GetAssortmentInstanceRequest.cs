using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.AssortmentInstance;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.AssortmentInstance;

public class GetAssortmentInstanceRequest : WebApiRequest, IGetAssortmentInstanceRequest
{
    public IIdentifiableObject Material { get; set; }
    public IIdentifiableObject StandardSize { get; set; }
}
