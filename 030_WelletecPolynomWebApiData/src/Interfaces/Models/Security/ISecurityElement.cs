using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Security.SecurityElement))]
public interface ISecurityElement : IAccessControlObject
{
    string Description { get; set; }
    string Code { get; set; }
    string ExternalId { get; set; }
}
