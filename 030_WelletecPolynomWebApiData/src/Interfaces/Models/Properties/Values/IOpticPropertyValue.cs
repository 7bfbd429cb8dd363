/*
 * A property value whose IOpticValue payload is declared non-nullable, unlike the other value
 * interfaces shown here. OpticPropertyValue is the registered JSON contract.
 */
using Welletec.Polynom.Web.Api.Data.Models.Properties.Values;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(OpticPropertyValue))]
public interface IOpticPropertyValue : IPropertyValue
{
    new IOpticValue Value { get; set; }
}
