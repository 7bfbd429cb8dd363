/*
 * A property value holding a nullable 32-bit int, so it cannot store numbers outside the Int32
 * range. IntegerPropertyValue is the JSON contract.
 */
using Welletec.Polynom.Web.Api.Data.Models.Properties.Values;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(IntegerPropertyValue))]
public interface IIntegerPropertyValue : IPropertyValue
{
    new int? Value { get; set; }
}
