/*
 * Describes an ordered row of a property definition. It is an identified, access-controlled item
 * whose integer Position sets where it falls among the other rows.
 */
using Welletec.Polynom.Web.Api.Data.Models.Properties.Definition.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Base
{
    /// <summary>
    /// Values typed as this interface are serialized with RowPropertyDefinitionItem's members and
    /// with no type discriminator.
    /// </summary>
    [JsonDerivedType(typeof(RowPropertyDefinitionItem))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IRowPropertyDefinitionItem : IHaveId, IAccessControlObject
    {
        /// <summary>
        /// Порядок следования
        /// </summary>
        int Position { get; set; }
    }
}
