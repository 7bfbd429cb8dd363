/*
 * Describes a response that joins four container interfaces, for owners, values, definitions and
 * measure entities, with a reference to the owner itself.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.Container;
using Welletec.Polynom.Web.Api.Data.Responses;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;

[JsonDerivedType(typeof(PropertyOwnerResponse))]
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
public interface IPropertyOwnerResponse : IPropertyOwnerContainer, 
    IPropertyValueContainer, 
    IPropertyDefinitionContainer,
    IMeasureEntityContainer
{
    /// <summary>
    /// Nullable, so a response may carry container data without an owner reference.
    /// </summary>
    IPropertyOwnerRef? PropertyOwner { get; set; }
}
