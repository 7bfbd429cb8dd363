/*
 * Declares a rich-text property value whose payload is one non-nullable string, with
 * RtfPropertyValue registered as the concrete type for polymorphic JSON.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Values;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

[JsonDerivedType(typeof(RtfPropertyValue))]
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
public interface IRtfPropertyValue : IPropertyValue
{
    string Value { get; set; }
}
