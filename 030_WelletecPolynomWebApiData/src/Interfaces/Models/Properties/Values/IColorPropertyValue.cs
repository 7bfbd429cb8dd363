/*
 * A property value whose payload is an IColorValue object with separate byte components. Value may
 * be null, and ColorPropertyValue is used for JSON.
 */
using Welletec.Polynom.Web.Api.Data.Models.Properties.Values;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(ColorPropertyValue))]
public interface IColorPropertyValue : IPropertyValue
{
    new IColorValue? Value { get; set; }
}
