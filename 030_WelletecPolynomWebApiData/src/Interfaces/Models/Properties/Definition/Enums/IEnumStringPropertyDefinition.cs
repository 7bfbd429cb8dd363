/*
 * An enum property definition whose selectable entries are string items. When a value is declared
 * as this interface, System.Text.Json serializes it with the EnumStringPropertyDefinition
 * contract.
 */
using Welletec.Polynom.Web.Api.Data.Models.Properties.Definition.Enums;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Enums;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(EnumStringPropertyDefinition))]
public interface IEnumStringPropertyDefinition : IEnumWithDescriptionPropertyDefinition
{
    List<IEnumStringItem> Items { get; set; }
}
