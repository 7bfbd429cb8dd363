/*
 * Declares a property value whose payload is a list of strings, so one value carries several
 * entries; SetPropertyValue is the registered JSON implementation.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Values;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

[JsonDerivedType(typeof(SetPropertyValue))]
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
public interface ISetPropertyValue : IPropertyValue
{
    List<string> Value { get; set; }
}
