/*
 * Exposes a settable WriteAccess flag, serialized through the registered HaveWriteAccess or, for
 * unregistered implementations, the interface shape.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(HaveWriteAccess))]
public interface IHaveWriteAccess
{
    bool WriteAccess { get; set; }
}
