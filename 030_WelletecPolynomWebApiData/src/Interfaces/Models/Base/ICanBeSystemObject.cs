/*
 * Declares a settable system-object flag; serializing through this interface writes
 * CanBeSystemObject's members, and any unregistered implementation falls back to the interface's
 * shape.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(CanBeSystemObject))]
public interface ICanBeSystemObject
{
    bool IsSystemObject { get; set; }
}
