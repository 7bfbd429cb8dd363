/*
 * Adds an optional free-text Description to a row definition item. For JSON,
 * EnumWithDescriptionItem is the registered concrete type, and any other implementation is written
 * with only the interface's members.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Base;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Definition.Enums;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Enums;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(EnumWithDescriptionItem))]
public interface IEnumWithDescriptionItem : IRowPropertyDefinitionItem
{
    string? Description { get; set; }
}
