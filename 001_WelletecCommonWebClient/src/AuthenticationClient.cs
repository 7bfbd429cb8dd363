/*
 * Wraps the authentication endpoints under api/auth as async calls over a caller-supplied
 * HttpClient. Each public method clones the base URL, appends one path segment and POSTs, then
 * switches on the status code. Expected codes become a result: a DTO read through
 * ReadResponseContentAsync, a null, or, for change-password, a problem-details object. Every other
 * code throws the exception that ToWebApiClientExceptionAsync builds from the response. Most
 * methods return object?, so callers must test the runtime type to tell a success DTO from an
 * AuthErrorDto.
 */
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Extensions;
using System.Net.Http.Json;
using System.Text.Json;

namespace Welletec.Common.Web.Client;

/// <summary>
/// РљР»РёРµРЅС‚ РґР»СЏ СЂР°Р±РѕС‚С‹ СЃ РјРµС‚РѕРґР°РјРё Р°СѓС‚РµРЅС‚РёС„РёРєР°С†РёРё
/// </summary>
public class AuthenticationClient
{
    /// <summary>
    /// The base path has no scheme or host, so requests resolve against the HttpClient's
    /// BaseAddress.
    /// </summary>
    private readonly UrlBuilder _BaseUrl;
    /// <summary>
    /// Supplied by the caller and never disposed here; the caller owns its lifetime.
    /// </summary>
    private readonly HttpClient _HttpClient;
    /// <summary>
    /// Web defaults give camelCase names and case-insensitive property matching.
    /// ReadResponseContentAsync uses these options, and ChangePasswordAsync uses them for both its
    /// request body and its 422 body.
    /// </summary>
    private readonly JsonSerializerOptions _JsonOptions;

    /// <summary>
    /// РЎРѕР·РґР°РµС‚ СЌРєР·РµРјРїР»СЏСЂ РєР»Р°СЃСЃР° <see cref="AuthenticationClient"/> СЃ СѓРєР°Р·Р°РЅРЅС‹Рј HTTP РєР»РёРµРЅС‚РѕРј
    /// </summary>
    /// <param name="httpClient">HTTP РєР»РёРµРЅС‚</param>
    public AuthenticationClient(HttpClient httpClient)
    {
        _BaseUrl = UrlBuilder.Parse("api/auth");
        _HttpClient = httpClient;
        _JsonOptions = new JsonSerializerOptions(JsonSerializerDefaults.Web);
    }

    /// <summary>
    /// Р’С‹РїРѕР»РЅСЏРµС‚ РІС…РѕРґ РІ СЃРёСЃС‚РµРјСѓ
    /// </summary>
    /// <param name="request">Р—Р°РїСЂРѕСЃ</param>
    /// <param name="cancellationToken">РњР°СЂРєРµСЂ РѕС‚РјРµРЅС‹ РѕС‚ Р±РёР±Р»РёРѕС‚РµРєРё Task Parallel</param>
    public async Task<object?> LoginAsync(AuthRequestDto request, CancellationToken cancellationToken = default)
    {
        // Segments are added to the result of Clone(), never to _BaseUrl directly; every method
        // here follows this pattern.
        var url = _BaseUrl.Clone().AddPathSegment("login");

        // The request DTO is sent as JSON, and the response is disposed when the method returns,
        // after its content has been read.
        using var response = await _HttpClient.PostAsJsonAsync(url, request, cancellationToken).ConfigureAwait(false);

        switch (response.StatusCode)
        {
            // Each expected code selects a DTO type: 200 gives AuthResponseDto, 497, 498 and 499
            // each give their own DTO, and 400 gives AuthErrorDto. A body that reads as JSON null
            // throws JsonException instead of returning null.
            case System.Net.HttpStatusCode.OK: return await ReadResponseContentAsync<AuthResponseDto>(response.Content, cancellationToken).ConfigureAwait(false);
            case (System.Net.HttpStatusCode)497: return await ReadResponseContentAsync<AuthNewPasswordRequestDto>(response.Content, cancellationToken).ConfigureAwait(false);
            case (System.Net.HttpStatusCode)498: return await ReadResponseContentAsync<Auth2RegistrationRequestDto>(response.Content, cancellationToken).ConfigureAwait(false);
            case (System.Net.HttpStatusCode)499: return await ReadResponseContentAsync<Auth2RequestDto>(response.Content, cancellationToken).ConfigureAwait(false);
            case System.Net.HttpStatusCode.BadRequest: return await ReadResponseContentAsync<AuthErrorDto>(response.Content, cancellationToken).ConfigureAwait(false);
            default: throw await response.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Р’С‹РїРѕР»РЅСЏРµС‚ РІС‹С…РѕРґ РёР· СЃРёСЃС‚РµРјС‹
    /// </summary>
    /// <param name="cancellationToken">РњР°СЂРєРµСЂ РѕС‚РјРµРЅС‹ РѕС‚ Р±РёР±Р»РёРѕС‚РµРєРё Task Parallel</param>
    public async Task<object?> LogoutAsync(CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone().AddPathSegment("logout");

        // Logout posts no body, and 204 maps to null, so a null result here means success while
        // 400 yields AuthErrorDto.
        using var response = await _HttpClient.PostAsync(url, null, cancellationToken).ConfigureAwait(false);

        return response.StatusCode switch
        {
            System.Net.HttpStatusCode.NoContent => null,
            System.Net.HttpStatusCode.BadRequest => await ReadResponseContentAsync<AuthErrorDto>(response.Content, cancellationToken).ConfigureAwait(false),
            _ => throw await response.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken).ConfigureAwait(false),
        };
    }

    /// <summary>
    /// РџРѕР»СѓС‡Р°РµС‚ РЅРѕРІС‹Р№ Р°РєРєРµСЃСЃ С‚РѕРєРµРЅ, РёСЃРїРѕР»СЊР·СѓСЏ СЂРµС„СЂРµС€ С‚РѕРєРµРЅ
    /// </summary>
    /// <param name="refreshToken">Р РµС„СЂРµС€ С‚РѕРєРµРЅ</param>
    /// <param name="cancellationToken">РњР°СЂРєРµСЂ РѕС‚РјРµРЅС‹ РѕС‚ Р±РёР±Р»РёРѕС‚РµРєРё Task Parallel</param>
    public async Task<object?> RefreshAsync(string refreshToken, CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone().AddPathSegment("refresh");

        // The refresh token is sent as a raw plain-text body, not JSON; a null token makes the
        // StringContent constructor throw ArgumentNullException before any request is made.
        using var content = new StringContent(refreshToken);
        using var response = await _HttpClient.PostAsync(url, content, cancellationToken).ConfigureAwait(false);

        return response.StatusCode switch
        {
            System.Net.HttpStatusCode.OK => await ReadResponseContentAsync<AuthResponseDto>(response.Content, cancellationToken).ConfigureAwait(false),
            System.Net.HttpStatusCode.BadRequest => await ReadResponseContentAsync<AuthErrorDto>(response.Content, cancellationToken).ConfigureAwait(false),
            _ => throw await response.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken).ConfigureAwait(false),
        };
    }

    /// <summary>
    /// РџРѕР»СѓС‡Р°РµС‚ СЋР·РµСЂ С‚РѕРєРµРЅР°, РёСЃРїРѕР»СЊР·СѓСЏ СЂР°Р±РѕС‡РёР№ С‚РѕРєРµРЅ
    /// </summary>
    /// <param name="cancellationToken">РњР°СЂРєРµСЂ РѕС‚РјРµРЅС‹ РѕС‚ Р±РёР±Р»РёРѕС‚РµРєРё Task Parallel</param>
    public async Task<object?> ExchangeAsync(CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone().AddPathSegment("exchange");

        // Only the URL is sent from here, so any credentials come from the HttpClient or its
        // handlers.
        using var response = await _HttpClient.PostAsync(url, null, cancellationToken).ConfigureAwait(false);

        return response.StatusCode switch
        {
            System.Net.HttpStatusCode.OK => await ReadResponseContentAsync<AuthResponseDto>(response.Content, cancellationToken).ConfigureAwait(false),
            System.Net.HttpStatusCode.BadRequest => await ReadResponseContentAsync<AuthErrorDto>(response.Content, cancellationToken).ConfigureAwait(false),
            _ => throw await response.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken).ConfigureAwait(false),
        };
    }

    /// <summary>
    /// РЈСЃС‚Р°РЅР°РІР»РёРІР°РµС‚ РЅРѕРІС‹Р№ РїР°СЂРѕР»СЊ РїРѕР»СЊР·РѕРІР°С‚РµР»СЋ
    /// </summary>
    /// <param name="request">Р—Р°РїСЂРѕСЃ</param>
    /// <param name="cancellationToken">РњР°СЂРєРµСЂ РѕС‚РјРµРЅС‹ РѕС‚ Р±РёР±Р»РёРѕС‚РµРєРё Task Parallel</param>
    public async Task<object?> ChangePasswordAsync(AuthChangePasswordRequestDto request, CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone().AddPathSegment("change-password");

        // Serialized with _JsonOptions.
        using var response = await _HttpClient.PostAsJsonAsync(url, request, _JsonOptions, cancellationToken).ConfigureAwait(false);

        // 200 maps to null, so null means the change went through. The 422 body is read directly
        // rather than through ReadResponseContentAsync, so a JSON null body there also comes back
        // as null.
        return response.StatusCode switch
        {
            System.Net.HttpStatusCode.OK => null,
            System.Net.HttpStatusCode.BadRequest => await ReadResponseContentAsync<AuthErrorDto>(response.Content, cancellationToken).ConfigureAwait(false),
            System.Net.HttpStatusCode.UnprocessableEntity => await response.Content.ReadFromJsonAsync<ProblemDetailsDto>(_JsonOptions, cancellationToken).ConfigureAwait(false),
            _ => throw await response.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken).ConfigureAwait(false),
        };
    }

    /// <summary>
    /// РџРѕР»СѓС‡Р°РµС‚ "СЃРµСЃСЃРёСЋ РЅР°СЃС‚СЂРѕРµРє" РїРѕР»СЊР·РѕРІР°С‚РµР»СЏ
    /// </summary>
    public async Task<UserSessionDto?> GetSessionAsync(CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone().AddPathSegment("get-session");

        using var response = await _HttpClient.PostAsync(url, null, cancellationToken).ConfigureAwait(false);

        // Both 401 and 400 map to null, so a null result means there is no session, without saying
        // which code caused it; only 200 reads a UserSessionDto.
        switch (response.StatusCode)
        {
            case System.Net.HttpStatusCode.OK:
                return await ReadResponseContentAsync<UserSessionDto>(response.Content, cancellationToken).ConfigureAwait(false);
            case System.Net.HttpStatusCode.Unauthorized:
            case System.Net.HttpStatusCode.BadRequest:
                return null;
            default:
                throw await response.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Reads the body as T with _JsonOptions. Malformed JSON throws JsonException from the
    /// serializer, and a body that deserializes to null throws JsonException with the resource
    /// message, so callers never get a null DTO from this helper.
    /// </summary>
    private async Task<T> ReadResponseContentAsync<T>(HttpContent content, CancellationToken cancellationToken = default) where T : class
    {
        var result = await content.ReadFromJsonAsync<T>(_JsonOptions, cancellationToken).ConfigureAwait(false);

        return result is null
            ? throw new JsonException(Welletec.Common.Web.Resources.FailedToDeserializeResponse)
            : result;
    }
}
