using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Security;

/// <inheritdoc cref="IPermissionItem"/>
public class PermissionItem : AccessControlObject, IPermissionItem
{
    /// <inheritdoc cref="IPermissionItem.Role"/>
    public IRole Role { get; set; }

    /// <inheritdoc cref="IPermissionItem.Permission"/>
    public IIdentifiableObject Permission { get; set; }

    /// <inheritdoc cref="IPermissionItem.Value"/>
    public bool? Value { get; set; }
}
