using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Link;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Link;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Link.LinkedElementsRequest))]
public interface ILinkedElementsRequest
{
    IIdentifiableObject? Element { get; set; }
    IIdentifiableObject? LinkDefinitionEnd { get; set; }
}
