using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Security;

/// <inheritdoc cref="IStructureRight"/>
public class StructureRight : AccessControlObject, IStructureRight
{
    /// <inheritdoc cref="IStructureRight.Subject"/>
    public IRole Subject { get; set; }

    /// <inheritdoc cref="IStructureRight.Read"/>
    public bool Read { get; set; }

    /// <inheritdoc cref="IStructureRight.ReadWrite"/>
    public bool ReadWrite { get; set; }

    /// <inheritdoc cref="IStructureRight.CreatingDeleting"/>
    public bool CreatingDeleting { get; set; }

    /// <inheritdoc cref="IStructureRight.CanChangeRead"/>
    public bool CanChangeRead { get; set; }

    /// <inheritdoc cref="IStructureRight.CanChangeReadWrite"/>
    public bool CanChangeReadWrite { get; set; }

    /// <inheritdoc cref="IStructureRight.CanChangeCreatingDeleting"/>
    public bool CanChangeCreatingDeleting { get; set; }

    /// <inheritdoc cref="IStructureRight.IsOverriddenByReferenceAdministratorRight"/>
    public bool IsOverriddenByReferenceAdministratorRight { get; set; }
}
