/*
 * A property value whose identifier is held as a nullable string rather than as System.Guid, so
 * the type itself does not enforce any text format.
 */
using Welletec.Polynom.Web.Api.Data.Models.Properties.Values;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(GuidPropertyValue))]
public interface IGuidPropertyValue : IPropertyValue
{
    new string? Value { get; set; }
}
