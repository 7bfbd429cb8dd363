/*
 * Exposes a settable Code string, serialized through the registered HaveCode or, for unregistered
 * implementations, the interface shape.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(HaveCode))]
public interface IHaveCode
{
    string Code { get; set; }
}
