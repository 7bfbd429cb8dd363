/*
 * Stores a colour as four byte components, R, G, B and A. The byte type limits each one to 0
 * through 255, and ColorValue is the registered JSON contract.
 */
using Welletec.Polynom.Web.Api.Data.Models.Properties.Values;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(ColorValue))]
public interface IColorValue
{
    byte R { get; set; }
    byte G { get; set; }
    byte B { get; set; }
    byte A { get; set; }
}
