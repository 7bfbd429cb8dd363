using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Requests.Reference;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Reference;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Reference.CreateReferenceRequest))]
public interface ICreateReferenceRequest
{
    string Name { get; set; }
}
