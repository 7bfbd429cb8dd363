using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;

namespace Welletec.Polynom.Web.Api.Data.Models.Security;

/// <inheritdoc cref="IGroupSecurity"/>
public class GroupSecurity: StructureSecurity, IGroupSecurity
{
    /// <inheritdoc cref="IGroupSecurity.Rights"/>
    public List<IGroupStructureRight> Rights { get; set; } = new ();

    /// <inheritdoc cref="IGroupSecurity.SecurityConcepts"/>
    public List<IConceptStructureSecurity> SecurityConcepts { get; set; } = new ();
}
