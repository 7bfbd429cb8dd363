using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;

namespace Welletec.Polynom.Web.Api.Data.Models.Security;

/// <inheritdoc cref="IGroupStructureRight"/>
public class GroupStructureRight : StructureRight, IGroupStructureRight
{
    /// <inheritdoc cref="IGroupStructureRight.IsOverridden"/>
    public bool IsOverridden { get; set; }
}
