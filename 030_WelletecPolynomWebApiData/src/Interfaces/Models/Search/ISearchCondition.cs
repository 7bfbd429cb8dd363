/*
 * Describes a search condition bound to one property. It names the concept and property, carries
 * the full definition and its metadata, and inherits the condition and owner-scope members.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Metadata;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Search.SearchCondition))]
public interface ISearchCondition: ICondition, IPropertyOwnerScope    
{
    string ConceptName { get; set; }
    string PropertyName { get; set; }
    bool IsConceptedProperty { get; set; }
    /// <summary>
    /// The type is the definition with items, so the enum, set, unit and column lists travel with
    /// the condition itself.
    /// </summary>
    IPropertyDefinitionWithItems PropertyDefinition { get; set; }
    IPropertyDefinitionMetadata DefinitionMetaData { get; set; }
    IIdentifiableObject SearchConditionTargetQualifier { get; set; }
}
