using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.RestrictedLists;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.RestrictedLists;

/// <inheritdoc cref="IUpdateRoleRestrictedListRequest"/>
public class UpdateRoleRestrictedListRequest : UpdateRequest, IUpdateRoleRestrictedListRequest
{
    /// <inheritdoc/>
    public IIdentifierRequest RoleItem { get; set; }

    /// <inheritdoc/>
    public Optional<bool> Value { get; set; }
}
