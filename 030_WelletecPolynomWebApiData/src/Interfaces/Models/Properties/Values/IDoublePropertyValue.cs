/*
 * A property value whose payload is an IDoubleValue, which holds the number together with its
 * mode, limits, tolerances and unit. Value may be null.
 */
using Welletec.Polynom.Web.Api.Data.Models.Properties.Values;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(DoublePropertyValue))]
public interface IDoublePropertyValue : IPropertyValue
{
    IDoubleValue? Value { get; set; }
}
