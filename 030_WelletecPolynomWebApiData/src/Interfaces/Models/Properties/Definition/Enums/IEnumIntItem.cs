/*
 * Declares an enumeration item that stores an int value; IEnumIntPropertyDefinition collects these
 * items in its Items list.
 */
using Welletec.Polynom.Web.Api.Data.Models.Properties.Definition.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Enums
{
    /// <summary>
    /// Serialization through this interface writes EnumIntItem's members, and an implementation
    /// that is not registered is written with the base contract.
    /// </summary>
    [JsonDerivedType(typeof(EnumIntItem))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IEnumIntItem : IEnumWithDescriptionItem
    {
        /// <summary>
        /// Значение
        /// </summary>
        int Value { get; set; }
    }
}
