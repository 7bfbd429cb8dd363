/*
 * Pairs a DateTime with a UseTime flag. A DateTime always carries a time of day, so this flag is
 * the only member here that can mark whether that time part applies.
 */
using Welletec.Polynom.Web.Api.Data.Models.Properties.Values;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(DateTimeValue))]
public interface IDateTimeValue
{
    DateTime Value { get; set; }
    bool UseTime { get; set; }
}
