/*
 * Declares a property value whose payload is a single non-nullable string.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Values;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

/// <summary>
/// No type discriminator is given, so no type marker is written. A RawPropertyValue serializes with
/// its own contract, while any other implementation falls back to the members declared here.
/// </summary>
[JsonDerivedType(typeof(RawPropertyValue))]
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
public interface IRawPropertyValue : IPropertyValue
{
    string Value { get; set; }
}
