/*
 * Describes a selectable, identifiable entry that carries a prefix string, a chosen measurement
 * unit held as an IIdentifiableObject reference, and a checked flag. Unlike the other definitions
 * here, it does not inherit IPropertyDefinition.
 */
using Welletec.Polynom.Web.Api.Data.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition
{
    /// <summary>
    /// The output has no type marker because no discriminator is set, and implementations that are
    /// not registered fall back to the base contract.
    /// </summary>
    [JsonDerivedType(typeof(TyposizesPropertyDefinition))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface ITyposizesPropertyDefinition : IIdentifiableObject
    {
        /// <summary>
        /// Префикс
        /// </summary>
        string Prefix { get; set; }

        /// <summary>
        /// Выбранная единица измерения
        /// </summary>
        IIdentifiableObject SelectedMeasureUnit { get; set; }

        /// <summary>
        /// Отмечено
        /// </summary>
        bool IsChecked { get; set; }
    }
}
