using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Security;

/// <inheritdoc cref="ISecurityElement" />
public class SecurityElement: AccessControlObject, ISecurityElement
{
    /// <inheritdoc cref="ISecurityElement.Description" />
    public string Description { get; set; }

    /// <inheritdoc cref="ISecurityElement.Code" />
    public string Code { get; set; }

    /// <inheritdoc cref="ISecurityElement.ExternalId" />
    public string ExternalId { get; set; }
}
