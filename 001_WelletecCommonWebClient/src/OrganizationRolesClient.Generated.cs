/*
 * Wraps the role endpoints under api/organization/roles in typed async methods. Every method
 * clones the base URL builder, appends path segments, sends a POST through the injected
 * HttpClient, and then either deserializes the JSON body or throws the exception built by
 * ToWebApiClientExceptionAsync. Whole-set queries return an empty list when the body is JSON null,
 * while lookups by id turn a 404 into null. Beyond the base URL and the client, the class holds no
 * state, and no call order is required.
 */
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Extensions;
using System.Net.Http.Json;
using System.Text.Json;

namespace Welletec.Common.Web.Client;

/// <summary>
/// Методы для работы с ролями в организационной структуре
/// </summary>
public class OrganizationRolesClient
{
    /// <summary>
    /// Holds the path shared by every request, and each method works on a Clone of it. This keeps
    /// the segments appended for one call separate from this field, which is reused by the next
    /// call.
    /// </summary>
    private readonly UrlBuilder _BaseUrl;
    private readonly HttpClient _HttpClient;

    /// <summary>
    /// The HttpClient is stored as given and is never disposed here, so its lifetime, base address
    /// and headers stay with the caller.
    /// </summary>
    public OrganizationRolesClient(HttpClient httpClient)
    {
        _BaseUrl = UrlBuilder.Parse("api/organization/roles");
        _HttpClient = httpClient;
    }

    /// <summary>
    /// Получить все роли
    /// </summary>
    public async Task<List<RoleDto>> GetAllAsync(CancellationToken cancellationToken = default)
    {
        // This is a POST with no body even though it only reads. A 404 is not special-cased here
        // and throws like any other failure status.
        var requestUrl = _BaseUrl.Clone().AddPathSegment("get-all").ToString();
        using var response = await _HttpClient.PostAsync(requestUrl, null, cancellationToken).ConfigureAwait(false);
        // A success body of JSON null becomes an empty list, so callers never get null from this
        // method.
        if (!response.IsSuccessStatusCode)
            throw await response.ToWebApiClientExceptionAsync(null, cancellationToken).ConfigureAwait(false);
        else
            return await response.Content.ReadFromJsonAsync<List<RoleDto>>(cancellationToken).ConfigureAwait(false) ?? new List<RoleDto>();
    }

    /// <summary>
    /// Получить все роли удовлетворяющие указанным параметрам
    /// </summary>
    public async Task<List<RoleDto>> FindAsync(FindRolesRequestDto request, CancellationToken cancellationToken = default)
    {
        var requestUrl = _BaseUrl.Clone().AddPathSegment("find").ToString();
        // PostAsJsonAsync serializes the filter object to JSON as the request body.
        using var response = await _HttpClient.PostAsJsonAsync(requestUrl, request, cancellationToken).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
            throw await response.ToWebApiClientExceptionAsync(null, cancellationToken).ConfigureAwait(false);
        else
            return await response.Content.ReadFromJsonAsync<List<RoleDto>>(cancellationToken).ConfigureAwait(false) ?? new List<RoleDto>();
    }

    /// <summary>
    /// Получить роль
    /// </summary>
    public async Task<RoleDto?> GetByIdAsync(Guid id, CancellationToken cancellationToken = default)
    {
        var requestUrl = _BaseUrl.Clone().AddPathSegment("get-by-id").ToString();
        // The id is sent as a plain-text body in N format, which is 32 hex digits with no hyphens:
        // 0f8fad5b-d9cb-469f-a165-70867728950e is sent as 0f8fad5bd9cb469fa16570867728950e.
        var requestContent = new StringContent(id.ToString("N"));
        using var response = await _HttpClient.PostAsync(requestUrl, requestContent, cancellationToken).ConfigureAwait(false);
        // The first else pairs with the 404 check and the second with the success check. A 404
        // yields null, any other failure throws, and a success body of JSON null also yields null.
        if (!response.IsSuccessStatusCode)
            if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                return null;
            else
                throw await response.ToWebApiClientExceptionAsync(null, cancellationToken).ConfigureAwait(false);
        else
            return await response.Content.ReadFromJsonAsync<RoleDto>(cancellationToken).ConfigureAwait(false);
    }

    ///<summary>
    /// Получить атрибуты роли
    /// </summary>
    public async Task<List<AttributeValueDto>?> GetRoleAttributesAsync(Guid id, CancellationToken cancellationToken = default)
    {
        // Here the id goes into the path instead of the body, in N format, giving
        // api/organization/roles/{32 hex digits}/attributes/get-all.
        var requestUrl = _BaseUrl.Clone().AddPathSegment(id.ToString("N")).AddPathSegment("attributes").AddPathSegment("get-all").ToString();
        using var response = await _HttpClient.PostAsync(requestUrl, null, cancellationToken).ConfigureAwait(false);
        // Unlike GetAllAsync, there is no fallback to an empty list, so null means either a 404 or
        // a JSON null body.
        if (!response.IsSuccessStatusCode)
            if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                return null;
            else
                throw await response.ToWebApiClientExceptionAsync(null, cancellationToken).ConfigureAwait(false);
        else
            return await response.Content.ReadFromJsonAsync<List<AttributeValueDto>>(cancellationToken).ConfigureAwait(false);
    }


    ///<summary>
    /// Получить все должности с указанной ролью
    /// </summary>
    public async Task<List<PostDto>?> GetRolePostsAsync(Guid id, CancellationToken cancellationToken = default)
    {
        // This has the same shape as GetRoleAttributesAsync with a posts segment, and the body is
        // read as PostDto items.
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

    ///<summary>
    /// Получить всех пользователей с указанной ролью
    /// </summary>
    public async Task<List<UserDto>?> GetRoleUsersAsync(Guid id, CancellationToken cancellationToken = default)
    {
        // The path is {id}/users/get-all and the body is read as UserDto items. A 404 gives null
        // and any other failure throws.
        var requestUrl = _BaseUrl.Clone().AddPathSegment(id.ToString("N")).AddPathSegment("users").AddPathSegment("get-all").ToString();
        using var response = await _HttpClient.PostAsync(requestUrl, null, cancellationToken).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
            if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                return null;
            else
                throw await response.ToWebApiClientExceptionAsync(null, cancellationToken).ConfigureAwait(false);
        else
            return await response.Content.ReadFromJsonAsync<List<UserDto>>(cancellationToken).ConfigureAwait(false);
    }
}
