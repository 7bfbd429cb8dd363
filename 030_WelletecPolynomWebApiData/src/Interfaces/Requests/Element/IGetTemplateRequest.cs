using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Requests.Element;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Element.GetTemplateRequest))]
public interface IGetTemplateRequest
{
    int ObjectId { get; set; }
    Welletec.Polynom.Web.Api.Data.Interfaces.Enums.IdentifiableObjectType TypeId { get; set; }
    bool AllowedApplicability { get; set; }
}
