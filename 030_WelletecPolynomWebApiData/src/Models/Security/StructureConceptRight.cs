using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Security;

/// <inheritdoc cref="IStructureConceptRight"/>
public class StructureConceptRight: AccessControlObject, IStructureConceptRight
{
    /// <inheritdoc cref="IStructureConceptRight.Read"/>
    public bool Read { get; set; }

    /// <inheritdoc cref="IStructureConceptRight.ReadWrite"/>
    public bool ReadWrite { get; set; }

    /// <inheritdoc cref="IStructureConceptRight.CanChangeRead"/>
    public bool CanChangeRead { get; set; }

    /// <inheritdoc cref="IStructureConceptRight.CanChangeReadWrite"/>
    public bool CanChangeReadWrite { get; set; }

    /// <inheritdoc cref="IStructureConceptRight.IsOverridden"/>
    public bool IsOverridden { get; set; }

    /// <inheritdoc cref="IStructureConceptRight.Subject"/>
    public ISecurityAccessSubject Subject { get; set; }

    /// <inheritdoc cref="IStructureConceptRight.IsOverriddenByReferenceAdministratorRight"/>
    public bool IsOverriddenByReferenceAdministratorRight { get; set; }
}
