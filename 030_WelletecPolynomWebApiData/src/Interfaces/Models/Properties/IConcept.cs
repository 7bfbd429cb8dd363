/*
 * Contract-based concept with a super concept reference, its own property sources, and capability
 * objects for definitions, values, measure entities and units. Concept is the registered subtype.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Models.Properties;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Concept))]
public interface IConcept : IContractBase
{
    IIdentifiableObject SuperConcept { get; set; }
    /// <summary>
    /// Typed as IConceptPropertySource so each element keeps IsInherited, whereas IContract lists
    /// plain IContractPropertySource.
    /// </summary>
    List<IConceptPropertySource> ConceptPropertySources { get; set; }

    IAblePropertyDefinitions Definitions { get; set; }
    IAblePropertyValues Values { get; set; }
    IAbleMeasureEntities MeasureEntities { get; set; }
    IAbleMeasureUnits MeasureUnits { get; set; }
}
