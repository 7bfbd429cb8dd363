/*
 * Defines a property definition for double values that adds a measurement unit. The unit is held
 * as an IIdentifiableObject reference rather than as a typed unit model.
 */
using Welletec.Polynom.Web.Api.Data.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition
{
    /// <summary>
    /// An implementation that is not registered is serialized with the nearest registered contract
    /// instead of failing.
    /// </summary>
    [JsonDerivedType(typeof(DoublePropertyDefinition))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IDoublePropertyDefinition : IPropertyDefinition, ICanBeSystemObject
    {
        /// <summary>
        /// Единица измерения
        /// </summary>
        IIdentifiableObject MeasureEntity { get; set; }
    }
}
