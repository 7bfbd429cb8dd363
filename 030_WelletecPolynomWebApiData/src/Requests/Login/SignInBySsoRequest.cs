using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Login;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Login;
/// <inheritdoc cref="ISignInBySsoRequest"/>
public class SignInBySsoRequest: ISignInBySsoRequest
{
    /// <inheritdoc/>
    public string ModuleName { get; set; }

    /// <inheritdoc/>
    public ClientTypes? ClientType { get; set; }
}
