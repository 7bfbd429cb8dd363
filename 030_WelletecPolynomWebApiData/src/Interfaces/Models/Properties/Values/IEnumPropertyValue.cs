/*
 * An enum property value that stores its selection as a plain nullable string. The typed enum
 * variants, by contrast, hold a whole item object.
 */
using Welletec.Polynom.Web.Api.Data.Models.Properties.Values;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(EnumPropertyValue))]
public interface IEnumPropertyValue : IPropertyValue
{
    new string? Value { get; set; }
}
