/*
 * Extends the ordered row item with a string Value, so a simple row carries caption text alongside
 * its Position.
 */
using Welletec.Polynom.Web.Api.Data.Models.Properties.Definition.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Base
{
    /// <summary>
    /// An implementation that is not registered is written with the nearest registered contract
    /// rather than causing a serialization error.
    /// </summary>
    [JsonDerivedType(typeof(SimpleRowPropertyDefinitionItem))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface ISimpleRowPropertyDefinitionItem : IRowPropertyDefinitionItem
    {
        /// <summary>
        /// Заголовок
        /// </summary>
        string Value { get; set; }
    }
}
