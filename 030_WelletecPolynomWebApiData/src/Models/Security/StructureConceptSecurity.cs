using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Security;

/// <inheritdoc cref="IStructureConceptSecurity"/>
public class StructureConceptSecurity: AccessControlObject, IStructureConceptSecurity
{
    /// <inheritdoc cref="IStructureConceptSecurity.Concept"/>
    public IConcept Concept { get; set; }

    /// <inheritdoc cref="IStructureConceptSecurity.StructureSecurity"/>
    public IStructureSecurity StructureSecurity { get; set; }

    /// <inheritdoc cref="IStructureConceptSecurity.Rights"/>
    public List<IStructureConceptRight> Rights { get; set; } = new ();
}
