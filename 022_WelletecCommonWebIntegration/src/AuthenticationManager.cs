using System.Net.Http.Headers;
using System.Text;
using Welletec.Common.Web.Client;
using Welletec.Common.Web.DataModels;

namespace Welletec.Common.Web.Integration;

/// <summary>Outcome of one sign-in attempt: its status, the server's message and the request it asks for next.</summary>
/// <param name="Request">The server's follow-up request: <see cref="AuthNewPasswordRequestDto"/>,
/// <see cref="Auth2RegistrationRequestDto"/> or <see cref="Auth2RequestDto"/>; null otherwise.</param>
public sealed record AuthenticationResult(AuthenticationResultStatus Status, string ErrorMessage, object Request = null);

/// <summary>
/// Signs a user in to the Common web server (/api/auth) and keeps the session: the access token is set on
/// <see cref="HttpClient"/>, so the clients made over it call the server as that user.
/// </summary>
public class AuthenticationManager
{
    private readonly AuthenticationClient _AuthenticationClient;

    public AuthenticationManager(string commonServerAddress)
        : this(new HttpClient { BaseAddress = new Uri(commonServerAddress.TrimEnd('/') + "/") })
    {
    }

    public AuthenticationManager(HttpClient httpClient)
    {
        HttpClient = httpClient;
        CommonServerAddress = httpClient.BaseAddress?.ToString() ?? string.Empty;
        _AuthenticationClient = new AuthenticationClient(httpClient);
    }

    /// <summary>Raised after a user signed in or out.</summary>
    public event EventHandler AuthenticationChanged;

    public string CommonServerAddress { get; }

    public HttpClient HttpClient { get; }

    public AuthResponseDto Authentication { get; private set; }

    public UserSessionDto Session { get; private set; }

    public bool IsAuthenticated => Authentication is not null;

    /// <summary>The products kits a user can sign in to.</summary>
    public Task<List<ProductsKitDto>> GetProductsKitsAsync(CancellationToken cancellationToken = default) =>
        new ProductsKitsClient(HttpClient).GetAllAsync(cancellationToken);

    /// <summary>
    /// Sends the sign-in request. A second-factor request is answered by signing its payload with the
    /// certificate it names; other follow-up requests are returned to the caller.
    /// </summary>
    public async Task<AuthenticationResult> AuthenticateAsync(AuthRequestDto request, CancellationToken cancellationToken = default)
    {
        var response = await _AuthenticationClient.LoginAsync(request, cancellationToken);

        if (response is Auth2RequestDto auth2Request && request.Auth2Response is null)
        {
            var certificate = Client.CryptoPro.GetCertificate(auth2Request.CertificateThumbprint);
            if (certificate is null)
                return new AuthenticationResult(AuthenticationResultStatus.SecondFactorRequired, Resources.SecondAuthenticationFactorRequired, auth2Request);

            var signedPayload = certificate.SignData(Encoding.UTF8.GetBytes(auth2Request.Payload));
            var auth2Response = new Auth2ResponseDto { SessionId = auth2Request.SessionId, SignedPayload = Convert.ToBase64String(signedPayload) };
            return await AuthenticateAsync(request with { Auth2Response = auth2Response }, cancellationToken);
        }

        switch (response)
        {
            case AuthResponseDto authentication:
                await SetAuthenticationAsync(authentication, cancellationToken);
                return new AuthenticationResult(AuthenticationResultStatus.Success, string.Empty);
            case Auth2RequestDto secondFactorRequest:
                return new AuthenticationResult(AuthenticationResultStatus.SecondFactorRequired, Resources.SecondAuthenticationFactorRequired, secondFactorRequest);
            case Auth2RegistrationRequestDto registrationRequest:
                return new AuthenticationResult(AuthenticationResultStatus.SecondFactorRegistrationRequired, Resources.SecondAuthenticationFactorRegistrationRequired, registrationRequest);
            case AuthErrorDto error:
                return new AuthenticationResult(AuthenticationResultStatus.Failed, error.ErrorDescription ?? error.Error);
            default:
                return new AuthenticationResult(AuthenticationResultStatus.Failed, string.Empty, response);
        }
    }

    /// <summary>Registers the certificate as the user's second factor by signing the registration payload with it.</summary>
    public Task<AuthenticationResult> RegisterSecondFactorAsync(AuthRequestDto request, Auth2RegistrationRequestDto registrationRequest,
        CryptoProCertificate certificate, CancellationToken cancellationToken = default)
    {
        var signedPayload = certificate.SignData(Encoding.UTF8.GetBytes(registrationRequest.Payload));
        var registrationResponse = new Auth2RegistrationResponseDto
        {
            SessionId = registrationRequest.SessionId,
            Certificate = Convert.ToBase64String(certificate.ToByteArray()),
            SignedPayload = Convert.ToBase64String(signedPayload)
        };
        return AuthenticateAsync(request with { Auth2RegistrationResponse = registrationResponse }, cancellationToken);
    }

    /// <summary>Sets a new password for the sign-in session that the server asked to change it for.</summary>
    public Task<object> ChangePasswordAsync(Guid sessionId, string newPassword, CancellationToken cancellationToken = default) =>
        _AuthenticationClient.ChangePasswordAsync(new AuthChangePasswordRequestDto { SessionId = sessionId, NewPassword = newPassword }, cancellationToken);

    public async Task LogoutAsync(CancellationToken cancellationToken = default)
    {
        if (!IsAuthenticated)
            return;

        await _AuthenticationClient.LogoutAsync(cancellationToken);
        Authentication = null;
        Session = null;
        HttpClient.DefaultRequestHeaders.Authorization = null;
        AuthenticationChanged?.Invoke(this, EventArgs.Empty);
    }

    private async Task SetAuthenticationAsync(AuthResponseDto authentication, CancellationToken cancellationToken)
    {
        Authentication = authentication;
        HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authentication.AccessToken);
        Session = await _AuthenticationClient.GetSessionAsync(cancellationToken);
        AuthenticationChanged?.Invoke(this, EventArgs.Empty);
    }
}
