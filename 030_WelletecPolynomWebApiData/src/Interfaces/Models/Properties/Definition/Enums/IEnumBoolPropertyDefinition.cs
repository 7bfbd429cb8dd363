/*
 * Defines a bool-valued enumeration property definition that may be a system object. It keeps its
 * allowed choices as a list of IEnumBoolItem entries.
 */
using Welletec.Polynom.Web.Api.Data.Models.Properties.Definition.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Enums
{
    /// <summary>
    /// No discriminator is given, so the serialized output carries no type marker field.
    /// </summary>
    [JsonDerivedType(typeof(EnumBoolPropertyDefinition))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IEnumBoolPropertyDefinition : IEnumWithDescriptionPropertyDefinition, ICanBeSystemObject
    {
        /// <summary>
        /// Элементы перечислениия
        /// </summary>
        public List<IEnumBoolItem> Items { get; set; }
    }
}
