/*
 * Defines a double-valued enumeration property definition that may be a system object. Its allowed
 * values are the IEnumDoubleItem entries in Items.
 */
using Welletec.Polynom.Web.Api.Data.Models.Properties.Definition.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Enums
{
    /// <summary>
    /// Registers EnumDoublePropertyDefinition as the derived contract used when serializing through
    /// this interface.
    /// </summary>
    [JsonDerivedType(typeof(EnumDoublePropertyDefinition))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IEnumDoublePropertyDefinition : IEnumWithDescriptionPropertyDefinition, ICanBeSystemObject
    {
        /// <summary>
        /// Элементы перечислениия
        /// </summary>
        public List<IEnumDoubleItem> Items { get; set; }
    }
}
