using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Element;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Element.UpdateElementCatalogRequest))]
public interface IUpdateElementCatalogRequest : IUpdateRequest
{
    Optional<string?> Name { get; set; }
    Optional<string?> Description { get; set; }
    Optional<int> IconCode { get; set; }
    Optional<bool> IsEntry { get; set; }
}
