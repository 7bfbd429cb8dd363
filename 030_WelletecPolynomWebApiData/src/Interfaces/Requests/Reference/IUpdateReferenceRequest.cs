using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Reference;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Reference;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Reference.UpdateReferenceRequest))]
public interface IUpdateReferenceRequest : IUpdateRequest
{
    Optional<string> Name { get; set; }
    Optional<string> Description { get; set; }
    Optional<int> IconCode { get; set; }
}
