/*
 * Defines the general property definition. It joins the base name-and-type definition with the
 * group membership, qualifier and system-object contracts, and adds references to an owning group
 * and a default value. The double and set definitions extend it.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition
{
    /// <summary>
    /// Values typed as this interface are written with PropertyDefinition's members and no
    /// discriminator field.
    /// </summary>
    [JsonDerivedType(typeof(PropertyDefinition))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IPropertyDefinition : IPropertyDefinitionBase, IBaseGroupMember, IPropertyQualifier, ICanBeSystemObject
    {
        /// <summary>
        /// Группа
        /// </summary>
        IIdentifiableObject OwnerGroup { get; set; }

        /// <summary>
        /// Значение по умолчанию
        /// </summary>
        IIdentifiableObject DefaultPropertyValue { get; set; }
    }
}
