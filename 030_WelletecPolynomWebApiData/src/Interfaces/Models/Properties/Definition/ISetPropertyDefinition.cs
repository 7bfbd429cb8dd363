/*
 * Defines a set-type property definition that extends the general property definition and may be a
 * system object. Its allowed members are the ISetPropertyDefinitionItem entries in Items.
 */
using Welletec.Polynom.Web.Api.Data.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition
{
    /// <summary>
    /// Registers SetPropertyDefinition as the contract used when serializing through this
    /// interface.
    /// </summary>
    [JsonDerivedType(typeof(SetPropertyDefinition))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface ISetPropertyDefinition : IPropertyDefinition, ICanBeSystemObject
    {
        /// <summary>
        /// Элементы перечислениия
        /// </summary>
        List<ISetPropertyDefinitionItem> Items { get; set; }
    }
}
