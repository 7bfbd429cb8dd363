using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Login;

namespace Welletec.Polynom.Web.Api.Data.Requests.Login;

/// <inheritdoc cref="ISignInRequest"/>
public class SignInRequest : SignInBySystemRequest, ISignInRequest
{
    /// <inheritdoc />
    [JsonIgnore]
    public string SessionId { get; set; }

    /// <inheritdoc/>
    public string Login { get; set; }

    /// <inheritdoc/>
    public string Password { get; set; }
}
