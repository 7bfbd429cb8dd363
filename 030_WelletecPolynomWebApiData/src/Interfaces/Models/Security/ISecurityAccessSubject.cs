using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Security;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Security.SecurityAccessSubject))]
public interface ISecurityAccessSubject : ISecurityElement
{
    string Id { get; set; }
}
