/*
 * Exposes a settable AbsoluteCode string; serialization through the interface writes the
 * registered HaveAbsoluteCode, and unregistered implementations fall back to the interface.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(HaveAbsoluteCode))]
public interface IHaveAbsoluteCode
{
    string AbsoluteCode { get; set; }
}
