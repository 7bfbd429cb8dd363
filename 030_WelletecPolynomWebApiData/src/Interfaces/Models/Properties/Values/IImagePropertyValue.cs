/*
 * An image property value built on IRawPropertyValue. Body holds the raw bytes and is declared
 * non-nullable, and ImagePropertyValue is the registered JSON contract.
 */
using Welletec.Polynom.Web.Api.Data.Models.Properties.Values;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(ImagePropertyValue))]
public interface IImagePropertyValue : IRawPropertyValue
{
    byte[] Body { get; set; }
}
