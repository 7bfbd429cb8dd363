using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Login;

namespace Welletec.Polynom.Web.Api.Data.Requests.Login;

/// <inheritdoc cref="ISignInBySystemRequest"/>
public class SignInBySystemRequest : SignInBySsoRequest, ISignInBySystemRequest
{
    /// <inheritdoc/>
    public string StorageId { get; set; }
}
