using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Element;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Element.UnlinkElementsFromViewpointRequest))]
public interface IUnlinkElementsFromViewpointRequest : IWebApiRequest
{
    IIdentifiableObject? Viewpoint { get; set; }
    List<IIdentifiableObject> Elements { get; set; }
}
