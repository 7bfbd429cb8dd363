/*
 * Describes a single-value search condition. Its contract, definition, link end, target qualifier
 * and value are all optional references by identity, and its operation and options are plain
 * integers.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Search.SimpleCondition))]
public interface ISimpleCondition : ISinglePropertyValueOwner, IPropertyOwnerScope, ICondition
{
    IIdentifiableObject? Contract { get; set; }
    IIdentifiableObject? Definition { get; set; }
    IIdentifiableObject? LinkDefinitionEnd { get; set; }
    IIdentifiableObject? SearchConditionTargetQualifier { get; set; }
    /// <summary>
    /// Operation and Options are raw ints with no range enforced here, so their meaning depends on
    /// the code that reads them.
    /// </summary>
    int Operation { get; set; }
    int Options { get; set; }
    IIdentifiableObject? Value { get; set; }
}
