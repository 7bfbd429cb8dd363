/*
 * Declares an enumeration item whose value is a string, the text counterpart of the bool, int and
 * double items.
 */
using Welletec.Polynom.Web.Api.Data.Models.Properties.Definition.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Enums
{
    /// <summary>
    /// Serializing through this interface writes EnumStringItem's members with no type marker.
    /// </summary>
    [JsonDerivedType(typeof(EnumStringItem))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IEnumStringItem : IEnumWithDescriptionItem
    {
        /// <summary>
        /// Значение
        /// </summary>
        string Value { get; set; }
    }
}
