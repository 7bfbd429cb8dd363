using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Security;

/// <inheritdoc cref="IConceptStructureRight"/>
public class ConceptStructureRight : AccessControlObject, IConceptStructureRight
{
    /// <inheritdoc cref="IConceptStructureRight.Subject"/>
    public IRole Subject { get; set; }

    /// <inheritdoc cref="IConceptStructureRight.Read"/>
    public bool Read { get; set; }

    /// <inheritdoc cref="IConceptStructureRight.ReadWrite"/>
    public bool ReadWrite { get; set; }

    /// <inheritdoc cref="IConceptStructureRight.CanChangeRead"/>
    public bool CanChangeRead { get; set; }

    /// <inheritdoc cref="IConceptStructureRight.CanChangeReadWrite"/>
    public bool CanChangeReadWrite { get; set; }

    /// <inheritdoc cref="IConceptStructureRight.IsOverridden"/>
    public bool IsOverridden { get; set; }
}
