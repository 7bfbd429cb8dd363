/*
 * Typed async calls for organizational units under api/organization/units, covering roots, search,
 * lookup by id, and each unit's attributes, posts, users, children, parent and path. Each call
 * clones the base URL builder, appends segments, POSTs through the injected HttpClient, and either
 * reads the JSON body or throws the exception made by ToWebApiClientExceptionAsync. GetRootsAsync
 * and FindAsync never return null because they fall back to an empty list, while every id-based
 * call maps a 404 to null. Besides the base URL and the client, the class holds no state, so calls
 * may run in any order.
 */
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Extensions;
using System.Net.Http.Json;
using System.Text.Json;

namespace Welletec.Common.Web.Client;

/// <summary>
/// Методы для работы с подразделениями в организационной структуре
/// </summary>
public class OrganizationUnitsClient
{
    /// <summary>
    /// This is the path shared by all calls. Each method clones it before appending segments so the
    /// field itself is reused unchanged.
    /// </summary>
    private readonly UrlBuilder _BaseUrl;
    private readonly HttpClient _HttpClient;

    /// <summary>
    /// The HttpClient is kept as passed in and never disposed by this class, so the caller owns its
    /// lifetime and configuration.
    /// </summary>
    public OrganizationUnitsClient(HttpClient httpClient)
    {
        _BaseUrl = UrlBuilder.Parse("api/organization/units");
        _HttpClient = httpClient;
    }

    /// <summary>
    /// Получить верхний уровень подразделений
    /// </summary>
    public async Task<List<UnitDto>> GetRootsAsync(CancellationToken cancellationToken = default)
    {
        // The get-roots request is posted with no body. Any non-success status, 404 included,
        // throws.
        var requestUrl = _BaseUrl.Clone().AddPathSegment("get-roots").ToString();
        using var response = await _HttpClient.PostAsync(requestUrl, null, cancellationToken).ConfigureAwait(false);
        // A success body of JSON null becomes an empty list, so the result is never null.
        if (!response.IsSuccessStatusCode)
            throw await response.ToWebApiClientExceptionAsync(null, cancellationToken).ConfigureAwait(false);
        else
            return await response.Content.ReadFromJsonAsync<List<UnitDto>>(cancellationToken).ConfigureAwait(false) ?? new List<UnitDto>();
    }

    /// <summary>
    /// Получить подразделение
    /// </summary>
    public async Task<UnitDto?> GetByIdAsync(Guid id, CancellationToken cancellationToken = default)
    {
        var requestUrl = _BaseUrl.Clone().AddPathSegment("get-by-id").ToString();
        // The id travels as a plain-text body in N format: 0f8fad5b-d9cb-469f-a165-70867728950e
        // becomes 0f8fad5bd9cb469fa16570867728950e.
        var requestContent = new StringContent(id.ToString("N"));
        using var response = await _HttpClient.PostAsync(requestUrl, requestContent, cancellationToken).ConfigureAwait(false);
        // The first else belongs to the 404 check and the second to the success check. A 404 and a
        // JSON null body both give null, while other failures throw.
        if (!response.IsSuccessStatusCode)
            if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                return null;
            else
                throw await response.ToWebApiClientExceptionAsync(null, cancellationToken).ConfigureAwait(false);
        else
            return await response.Content.ReadFromJsonAsync<UnitDto>(cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Найти все подразделения, удовлетворяющие указанным параметрам
    /// </summary>
    public async Task<List<UnitDto>> FindAsync(FindUnitsRequestDto request, CancellationToken cancellationToken = default)
    {
        var requestUrl = _BaseUrl.Clone().AddPathSegment("find").ToString();
        // The filter is serialized to JSON as the body. Failures, including 404, throw, and a JSON
        // null result becomes an empty list.
        using var response = await _HttpClient.PostAsJsonAsync(requestUrl, request, cancellationToken).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
            throw await response.ToWebApiClientExceptionAsync(null, cancellationToken).ConfigureAwait(false);
        else
            return await response.Content.ReadFromJsonAsync<List<UnitDto>>(cancellationToken).ConfigureAwait(false) ?? new List<UnitDto>();
    }

    /// <summary>
    /// Получить атрибуты подразделения
    /// </summary>
    public async Task<List<AttributeValueDto>?> GetUnitAttributesAsync(Guid id, CancellationToken cancellationToken = default)
    {
        // The id is embedded in the path in N format, for example
        // api/organization/units/0f8fad5bd9cb469fa16570867728950e/attributes/get-all.
        var requestUrl = _BaseUrl.Clone().AddPathSegment(id.ToString("N")).AddPathSegment("attributes").AddPathSegment("get-all").ToString();
        using var response = await _HttpClient.PostAsync(requestUrl, null, cancellationToken).ConfigureAwait(false);
        // There is no empty-list fallback here, so a null result may come from a 404 or from a
        // JSON null body.
        if (!response.IsSuccessStatusCode)
            if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                return null;
            else
                throw await response.ToWebApiClientExceptionAsync(null, cancellationToken).ConfigureAwait(false);
        else
            return await response.Content.ReadFromJsonAsync<List<AttributeValueDto>>(cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Получить все должности подразделения
    /// </summary>
    public async Task<List<PostDto>?> GetUnitPostsAsync(Guid id, CancellationToken cancellationToken = default)
    {
        // This is the posts sub-resource of the unit, {id}/posts/get-all, read as PostDto items
        // with a 404 mapped to null.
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

    /// <summary>
    /// Получить должности с сотрудниками, работающими в указанном подразделении
    /// </summary>
    public async Task<List<PostDto>?> GetUnitPostsWithUsersAsync(Guid id, CancellationToken cancellationToken = default)
    {
        // This uses the same prefix as GetUnitPostsAsync but ends in get-all-with-users, and the
        // body is still read into a List of PostDto.
        var requestUrl = _BaseUrl.Clone().AddPathSegment(id.ToString("N")).AddPathSegment("posts").AddPathSegment("get-all-with-users").ToString();
        using var response = await _HttpClient.PostAsync(requestUrl, null, cancellationToken).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
            if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                return null;
            else
                throw await response.ToWebApiClientExceptionAsync(null, cancellationToken).ConfigureAwait(false);
        else
            return await response.Content.ReadFromJsonAsync<List<PostDto>>(cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Получить всех сотрудников, работающих в указанном подразделении
    /// </summary>
    public async Task<List<UserDto>?> GetUnitUsersAsync(Guid id, CancellationToken cancellationToken = default)
    {
        // This is the users sub-resource, {id}/users/get-all, read as UserDto items. Other failure
        // statuses throw.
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

    ///<summary>
    /// Получить дочерние подразделения
    /// </summary>
    public async Task<List<UnitDto>?> GetUnitChildrenAsync(Guid id, CancellationToken cancellationToken = default)
    {
        // Children use get-children directly under the id rather than a get-all segment, and null
        // covers both a 404 and a JSON null body.
        var requestUrl = _BaseUrl.Clone().AddPathSegment(id.ToString("N")).AddPathSegment("get-children").ToString();
        using var response = await _HttpClient.PostAsync(requestUrl, null, cancellationToken).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
            if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                return null;
            else
                throw await response.ToWebApiClientExceptionAsync(null, cancellationToken).ConfigureAwait(false);
        else
            return await response.Content.ReadFromJsonAsync<List<UnitDto>>(cancellationToken).ConfigureAwait(false);
    }

    ///<summary>
    /// Получить родительское подразделение
    /// </summary>
    public async Task<UnitDto?> GetUnitParentAsync(Guid id, CancellationToken cancellationToken = default)
    {
        // A single UnitDto is read rather than a list. A 404 and a JSON null body both come back
        // as null, so callers cannot tell them apart from the result.
        var requestUrl = _BaseUrl.Clone().AddPathSegment(id.ToString("N")).AddPathSegment("get-parent").ToString();
        using var response = await _HttpClient.PostAsync(requestUrl, null, cancellationToken).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
            if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                return null;
            else
                throw await response.ToWebApiClientExceptionAsync(null, cancellationToken).ConfigureAwait(false);
        else
            return await response.Content.ReadFromJsonAsync<UnitDto>(cancellationToken).ConfigureAwait(false);
    }

    ///<summary>
    /// Получить путь до подразделения
    /// </summary>
    public async Task<List<UnitDto>?> GetUnitPathAsync(Guid id, CancellationToken cancellationToken = default)
    {
        // The get-path body is read as a List of UnitDto in the order the server sends it, and a
        // 404 gives null.
        var requestUrl = _BaseUrl.Clone().AddPathSegment(id.ToString("N")).AddPathSegment("get-path").ToString();
        using var response = await _HttpClient.PostAsync(requestUrl, null, cancellationToken).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
            if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                return null;
            else
                throw await response.ToWebApiClientExceptionAsync(null, cancellationToken).ConfigureAwait(false);
        else
            return await response.Content.ReadFromJsonAsync<List<UnitDto>>(cancellationToken).ConfigureAwait(false);
    }
}
