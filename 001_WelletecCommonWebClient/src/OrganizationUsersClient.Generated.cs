/*
 * Typed async client for the user endpoints under api/organization/users, covering listing,
 * search, lookup by id, and each user's attributes, roles and posts. Each method clones the shared
 * base URL builder, appends segments, POSTs through the injected HttpClient, and either
 * deserializes the JSON body or throws the exception built by ToWebApiClientExceptionAsync.
 * GetAllAsync and FindAsync replace a JSON null body with an empty list, while the id-based
 * methods return null on a 404. No state is kept apart from the base URL and client, and methods
 * need no call order.
 */
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Extensions;
using System.Net.Http.Json;
using System.Text.Json;

namespace Welletec.Common.Web.Client;

/// <summary>
/// Методы для работы с пользователями в организационной структуре
/// </summary>
public class OrganizationUsersClient
{
    /// <summary>
    /// This is the base path for every user request. Methods work on a Clone of it so the segments
    /// for one call are built apart from this reused field.
    /// </summary>
    private readonly UrlBuilder _BaseUrl;
    private readonly HttpClient _HttpClient;

    /// <summary>
    /// The client is stored without being disposed here, so the caller keeps ownership of its
    /// lifetime, base address and headers.
    /// </summary>
    public OrganizationUsersClient(HttpClient httpClient)
    {
        _BaseUrl = UrlBuilder.Parse("api/organization/users");
        _HttpClient = httpClient;
    }

    /// <summary>
    /// Получить всех пользователей
    /// </summary>
    public async Task<List<UserDto>> GetAllAsync(CancellationToken cancellationToken = default)
    {
        // The request is a POST with no body, and a 404 is not treated specially, so it throws
        // like other failures.
        var requestUrl = _BaseUrl.Clone().AddPathSegment("get-all").ToString();
        using var response = await _HttpClient.PostAsync(requestUrl, null, cancellationToken).ConfigureAwait(false);
        // A JSON null body is replaced with an empty list, so this never returns null.
        if (!response.IsSuccessStatusCode)
            throw await response.ToWebApiClientExceptionAsync(null, cancellationToken).ConfigureAwait(false);
        else
            return await response.Content.ReadFromJsonAsync<List<UserDto>>(cancellationToken).ConfigureAwait(false) ?? new List<UserDto>();
    }

    /// <summary>
    /// Получить всех пользователей, удовлетворяющих указанным параметрам
    /// </summary>
    public async Task<List<UserDto>> FindAsync(FindUsersRequestDto request, CancellationToken cancellationToken = default)
    {
        var requestUrl = _BaseUrl.Clone().AddPathSegment("find").ToString();
        // PostAsJsonAsync sends the filter as a JSON body, and the result falls back to an empty
        // list on JSON null.
        using var response = await _HttpClient.PostAsJsonAsync(requestUrl, request, cancellationToken).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
            throw await response.ToWebApiClientExceptionAsync(null, cancellationToken).ConfigureAwait(false);
        else
            return await response.Content.ReadFromJsonAsync<List<UserDto>>(cancellationToken).ConfigureAwait(false) ?? new List<UserDto>();
    }

    /// <summary>
    /// Получить пользователя
    /// </summary>
    public async Task<UserDto?> GetByIdAsync(Guid id, CancellationToken cancellationToken = default)
    {
        var requestUrl = _BaseUrl.Clone().AddPathSegment("get-by-id").ToString();
        // The id is sent as a plain-text body in N format, meaning 32 hex digits without hyphens.
        var requestContent = new StringContent(id.ToString("N"));
        using var response = await _HttpClient.PostAsync(requestUrl, requestContent, cancellationToken).ConfigureAwait(false);
        // The first else pairs with the 404 check and the second with the success check. A 404 or
        // a JSON null body yields null, and other failures throw.
        if (!response.IsSuccessStatusCode)
            if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                return null;
            else
                throw await response.ToWebApiClientExceptionAsync(null, cancellationToken).ConfigureAwait(false);
        else
            return await response.Content.ReadFromJsonAsync<UserDto>(cancellationToken).ConfigureAwait(false);
    }

    ///<summary>
    /// Получить атрибуты указанного пользователя
    /// </summary>
    public async Task<List<AttributeValueDto>?> GetUserAttributesAsync(Guid id, CancellationToken cancellationToken = default)
    {
        // The id goes into the path in N format, giving api/organization/users/{32 hex
        // digits}/attributes/get-all, and a 404 yields null.
        var requestUrl = _BaseUrl.Clone().AddPathSegment(id.ToString("N")).AddPathSegment("attributes").AddPathSegment("get-all").ToString();
        using var response = await _HttpClient.PostAsync(requestUrl, null, cancellationToken).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
            if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                return null;
            else
                throw await response.ToWebApiClientExceptionAsync(null, cancellationToken).ConfigureAwait(false);
        else
            return await response.Content.ReadFromJsonAsync<List<AttributeValueDto>>(cancellationToken).ConfigureAwait(false);
    }

    ///<summary>
    /// Получить все роли указанного пользователя
    /// </summary>
    public async Task<List<RoleDto>?> GetUserAllRolesAsync(Guid id, CancellationToken cancellationToken = default)
    {
        // The roles/get-all path here and the roles/get-self path in GetUserSelfRolesAsync both
        // read a List of RoleDto and differ only in the last segment.
        var requestUrl = _BaseUrl.Clone().AddPathSegment(id.ToString("N")).AddPathSegment("roles").AddPathSegment("get-all").ToString();
        using var response = await _HttpClient.PostAsync(requestUrl, null, cancellationToken).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
            if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                return null;
            else
                throw await response.ToWebApiClientExceptionAsync(null, cancellationToken).ConfigureAwait(false);
        else
            return await response.Content.ReadFromJsonAsync<List<RoleDto>>(cancellationToken).ConfigureAwait(false);
    }

    ///<summary>
    /// Получить прямые роли указанного пользователя
    /// </summary>
    public async Task<List<RoleDto>?> GetUserSelfRolesAsync(Guid id, CancellationToken cancellationToken = default)
    {
        // This returns the roles from roles/get-self. Null means a 404 or a JSON null body, and
        // other failures throw.
        var requestUrl = _BaseUrl.Clone().AddPathSegment(id.ToString("N")).AddPathSegment("roles").AddPathSegment("get-self").ToString();
        using var response = await _HttpClient.PostAsync(requestUrl, null, cancellationToken).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
            if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                return null;
            else
                throw await response.ToWebApiClientExceptionAsync(null, cancellationToken).ConfigureAwait(false);
        else
            return await response.Content.ReadFromJsonAsync<List<RoleDto>>(cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Получить все должности указанного пользователя
    /// </summary>
    public async Task<List<PostDto>?> GetUserPostsAsync(Guid id, CancellationToken cancellationToken = default)
    {
        // This reads the user's posts from {id}/posts/get-all, with a 404 mapped to null.
        var requestUrl = _BaseUrl.Clone().AddPathSegment(id.ToString("N")).AddPathSegment("posts").AddPathSegment("get-all").ToString();
        using var response = await _HttpClient.PostAsync(requestUrl, null, cancellationToken).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
            if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                return null;
            else
                throw await response.ToWebApiClientExceptionAsync(null, cancellationToken).ConfigureAwait(false);
        else
            return await response.Content.ReadFromJsonAsync<List<PostDto>>(cancellationToken).ConfigureAwait(false);
    }
}
