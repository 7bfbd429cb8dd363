using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Login;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Login;

/// <inheritdoc cref="ISignOutRequest"/>
public class SignOutRequest : WebApiRequest, ISignOutRequest
{
    /// <inheritdoc/>
    public ClientTypes ClientTypes { get; set; } = ClientTypes.Client;
}
