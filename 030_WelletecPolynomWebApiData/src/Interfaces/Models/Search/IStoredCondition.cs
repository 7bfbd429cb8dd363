/*
 * Describes a named, saved condition that wraps an optional complex condition, optional user
 * options and an optional owner scope. It also inherits the property value, property definition
 * and measure entity container members.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.Container;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Search.StoredCondition))]
public interface IStoredCondition: IHaveName, IPropertyValueContainer, IPropertyDefinitionContainer, IMeasureEntityContainer
{
    IIdentifiableObject? UserOptions { get; set; }
    /// <summary>
    /// Null means no complex condition is attached, so readers must check it before use.
    /// </summary>
    IComplexCondition? Condition { get; set; }
    IIdentifiableObject? OwnerScope { get; set; }
}
