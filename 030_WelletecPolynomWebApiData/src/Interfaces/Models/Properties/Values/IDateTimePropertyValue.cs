/*
 * A property value that carries an optional IDateTimeValue, which pairs a DateTime with a UseTime
 * flag. It is serialized through DateTimePropertyValue.
 */
using Welletec.Polynom.Web.Api.Data.Models.Properties.Values;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(DateTimePropertyValue))]
public interface IDateTimePropertyValue : IPropertyValue
{
    public new IDateTimeValue? Value { get; set; }
}
