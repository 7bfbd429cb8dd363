using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Security;

/// <inheritdoc cref="ISecurityAccessSubject" />
public class SecurityAccessSubject: SecurityElement, ISecurityAccessSubject
{
    /// <inheritdoc cref="IHaveId.Id" />
    public string Id { get; set; }
}
