/*
 * Defines an enumeration property definition built on the simple row definition, and it may be a
 * system object. Unlike the typed variants, its Items are general IEnumPropertyDefinitionItem
 * entries rather than bool, int or double items.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Base;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Definition.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Enums
{
    /// <summary>
    /// Serializing through this interface writes EnumPropertyDefinition's members, and other
    /// implementations fall back to the nearest registered contract.
    /// </summary>
    [JsonDerivedType(typeof(EnumPropertyDefinition))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IEnumPropertyDefinition : ISimpleRowPropertyDefinition, ICanBeSystemObject
    {
        /// <summary>
        /// Элементы перечислениия
        /// </summary>
        List<IEnumPropertyDefinitionItem> Items { get; set; }
    }
}
