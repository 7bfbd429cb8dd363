/*
 * Declares a property value whose payload is one optional string.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Values;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
[JsonDerivedType(typeof(StringPropertyValue))]
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
public interface IStringPropertyValue : IPropertyValue
{
    /// <summary>
    /// Nullable, unlike the raw and rich-text payloads, so an unset value (null) stays distinct
    /// from an empty string.
    /// </summary>
    public string? Value { get; set; }
}
