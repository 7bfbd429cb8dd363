/*
 * Declares an enumeration item whose stored value is a bool. IEnumBoolPropertyDefinition holds
 * these items in its Items list.
 */
using Welletec.Polynom.Web.Api.Data.Models.Properties.Definition.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Enums
{
    /// <summary>
    /// Registers EnumBoolItem, so serializing through this interface writes that class's properties
    /// as well.
    /// </summary>
    [JsonDerivedType(typeof(EnumBoolItem))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IEnumBoolItem : IEnumWithDescriptionItem
    {
        /// <summary>
        /// Значение
        /// </summary>
        bool Value { get; set; }
    }
}
