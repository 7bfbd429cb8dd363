/*
 * Exposes a get-only ISerialNumbers, so through this interface callers can change its numbers but
 * not replace the object.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(SerialNumberOwner))]
public interface ISerialNumberOwner
{
    ISerialNumbers SerialNumbers { get; }
}
