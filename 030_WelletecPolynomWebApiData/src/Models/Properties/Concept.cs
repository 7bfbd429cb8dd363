namespace Welletec.Polynom.Web.Api.Data.Models.Properties;

using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

/// <inheritdoc cref="IConcept"/>
public class Concept : ContractBase, IConcept
{
    /// <inheritdoc />
    public IIdentifiableObject? SuperConcept { get; set; }

    /// <inheritdoc />
    public List<IConceptPropertySource> ConceptPropertySources { get; set; } = new List<IConceptPropertySource>();

    /// <inheritdoc />
    public IAblePropertyDefinitions Definitions { get; set; } = new AblePropertyDefinitions();

    /// <inheritdoc />
    public IAblePropertyValues Values { get; set; } = new AblePropertyValues();

    /// <inheritdoc />
    public IAbleMeasureEntities MeasureEntities { get; set; } = new AbleMeasureEntities();

    /// <inheritdoc />
    public IAbleMeasureUnits MeasureUnits { get; set; } = new AbleMeasureUnits();
}
