using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;

namespace Welletec.Polynom.Web.Api.Data.Models.Security;

/// <inheritdoc cref="IConceptStructureSecurity"/>
public class ConceptStructureSecurity: IConceptStructureSecurity
{
    /// <inheritdoc cref="IConceptStructureSecurity.Concept"/>
    public IConcept Concept { get; set; }

    /// <inheritdoc cref="IConceptStructureSecurity.Rights"/>
    public List<IConceptStructureRight> Rights { get; set; } = new ();
}
