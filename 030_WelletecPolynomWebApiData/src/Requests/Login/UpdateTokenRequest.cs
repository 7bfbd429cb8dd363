using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Login;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Login;

/// <inheritdoc cref="IUpdateTokenRequest"/>
public class UpdateTokenRequest : WebApiRequest, IUpdateTokenRequest
{
    /// <inheritdoc/>
    public string RefreshToken { get; set; }
}
