/*
 * A property value whose selection is a whole IEnumStringItem from the enum definitions, not a
 * bare string. It is serialized via EnumStringPropertyValue, and the selection may be null.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Enums;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Values;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(EnumStringPropertyValue))]
public interface IEnumStringPropertyValue : IPropertyValue
{
    new IEnumStringItem? Value { get; set; }
}
