using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Definition;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition
{
    /// <summary>
    /// Not a named object and has no id, so usage is reported only alongside the definition it
    /// describes. An empty Contracts list means no class uses it.
    /// </summary>
    [JsonDerivedType(typeof(PropertyDefinitionUsage))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IPropertyDefinitionUsage
    {
        /// <summary>
        /// Классы, где используется определение свойства
        /// </summary>
        public List<IContract> Contracts { get; set; }

        /// <summary>
        /// Есть ли значения свойств
        /// </summary>
        public bool HasValues { get; set; }
    }
}
