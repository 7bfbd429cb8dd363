/*
 * Defines the root of the property definitions: a named object tagged with a PropertyType.
 * IPropertyDefinition inherits it, and through that interface so do the double and set
 * definitions.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition
{
    /// <summary>
    /// Serialization through this interface uses PropertyDefinitionBase's contract, falling back to
    /// it for implementations that are not registered.
    /// </summary>
    [JsonDerivedType(typeof(PropertyDefinitionBase))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IPropertyDefinitionBase : INamedObject
    {
        /// <summary>
        /// Тип свойства
        /// </summary>
        PropertyType Type { get; set; }
    }
}
