/*
 * A property value of boolean type. Value is a nullable bool, so true, false and unset are three
 * separate states.
 */
using Welletec.Polynom.Web.Api.Data.Models.Properties.Values;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(BooleanPropertyValue))]
public interface IBooleanPropertyValue : IPropertyValue
{
    new bool? Value { get; set; }
}
