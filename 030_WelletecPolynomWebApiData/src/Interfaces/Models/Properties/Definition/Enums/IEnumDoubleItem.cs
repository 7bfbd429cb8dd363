/*
 * Declares an enumeration item that holds a double value; it is the element type of
 * IEnumDoublePropertyDefinition.Items.
 */
using Welletec.Polynom.Web.Api.Data.Models.Properties.Definition.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Enums
{
    /// <summary>
    /// Serializing through this interface uses EnumDoubleItem's contract, and other implementations
    /// fall back to the base contract.
    /// </summary>
    [JsonDerivedType(typeof(EnumDoubleItem))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IEnumDoubleItem : IEnumWithDescriptionItem
    {
        /// <summary>
        /// Значение
        /// </summary>
        double Value { get; set; }
    }
}
