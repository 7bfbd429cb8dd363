/*
 * Wraps the post endpoints under api/organization/posts: a lookup by id, a criteria search, and
 * five reads of things tied to one post (attributes, unit, users, roles, deputies). Every method
 * clones the base URL, appends segments, POSTs, and reads the JSON body with the default web
 * settings of ReadFromJsonAsync. The per-post reads put the id into the path, whereas GetByIdAsync
 * sends it as the request body. Except in FindAsync, a 404 becomes null, and other non-success
 * codes throw the exception built by ToWebApiClientExceptionAsync.
 */
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Extensions;
using System.Net;
using System.Net.Http.Json;

namespace Welletec.Common.Web.Client;

/// <summary>
/// РљР»РёРµРЅС‚ РґР»СЏ СЂР°Р±РѕС‚С‹ СЃ РґРѕР»Р¶РЅРѕСЃС‚СЏРјРё
/// </summary>
public class OrganizationPostsClient
{
    private readonly UrlBuilder _BaseUrl;
    private readonly HttpClient _HttpClient;

    /// <summary>
    /// РЎРѕР·РґР°РµС‚ СЌРєР·РµРјРїР»СЏСЂ РєР»Р°СЃСЃР° <see cref="OrganizationPostsClient"/> СЃ СѓРєР°Р·Р°РЅРЅС‹Рј HTTP РєР»РёРµРЅС‚РѕРј
    /// </summary>
    /// <param name="httpClient">HTTP РєР»РёРµРЅС‚</param>
    public OrganizationPostsClient(HttpClient httpClient)
    {
        // When this client is built by OrganizationClient, it shares that client's HttpClient with
        // the other organization sub-clients.
        _BaseUrl = UrlBuilder.Parse("api/organization/posts");
        _HttpClient = httpClient;
    }

    /// <summary>
    /// РџРѕР»СѓС‡Р°РµС‚ РґРѕР»Р¶РЅРѕСЃС‚СЊ РїРѕ РµРµ РёРґРµРЅС‚РёС„РёРєР°С‚РѕСЂСѓ
    /// </summary>
    /// <param name="id">РРґРµРЅС‚РёС„РёРєР°С‚РѕСЂ РґРѕР»Р¶РЅРѕСЃС‚Рё</param>
    /// <param name="cancellationToken">РњР°СЂРєРµСЂ РѕС‚РјРµРЅС‹ РѕС‚ Р±РёР±Р»РёРѕС‚РµРєРё Task Parallel</param>
    /// <returns>Р”РѕР»Р¶РЅРѕСЃС‚СЊ</returns>
    public async Task<PostDto?> GetByIdAsync(Guid id, CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone().AddPathSegment("get-by-id");

        // The id goes as plain text in "N" format, 32 hex digits without hyphens:
        // 00000000-0000-0000-0000-000000000001 is sent as 00000000000000000000000000000001.
        using var content = new StringContent(id.ToString("N"));
        using var response = await _HttpClient.PostAsync(url, content, cancellationToken).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
        {
            // Only 404 is treated as absent; 400, 401, 500 and every other failure throw.
            if (response.StatusCode == HttpStatusCode.NotFound)
            {
                return null;
            }

            throw await response.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        // A body that is JSON null also yields null here, the same result a caller sees for 404.
        return await response.Content.ReadFromJsonAsync<PostDto>(cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// РџРѕРёСЃРє РґРѕР»Р¶РЅРѕСЃС‚РµР№ РїРѕ РєСЂРёС‚РµСЂРёСЏРј
    /// </summary>
    /// <param name="request">Р—Р°РїСЂРѕСЃ</param>
    /// <param name="cancellationToken">РњР°СЂРєРµСЂ РѕС‚РјРµРЅС‹ РѕС‚ Р±РёР±Р»РёРѕС‚РµРєРё Task Parallel</param>
    public async Task<List<PostDto>> FindAsync(FindPostsRequestDto request, CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone().AddPathSegment("find");

        // The criteria DTO is serialized as JSON with the default web settings.
        using var response = await _HttpClient.PostAsJsonAsync(url, request, cancellationToken).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
        {
            throw await response.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        // A JSON null body becomes an empty list, so this method never returns null; malformed
        // JSON still throws JsonException.
        return await response.Content.ReadFromJsonAsync<List<PostDto>>(cancellationToken).ConfigureAwait(false) ?? [];
    }

    /// <summary>
    /// РџРѕР»СѓС‡Р°РµС‚ РґРѕРїРѕР»РЅРёС‚РµР»СЊРЅС‹Рµ СЃРІРѕР№СЃС‚РІР° РґРѕР»Р¶РЅРѕСЃС‚Рё
    /// </summary>
    /// <param name="id">РРґРµРЅС‚РёС„РёРєР°С‚РѕСЂ РґРѕР»Р¶РЅРѕСЃС‚Рё</param>
    /// <param name="cancellationToken">РњР°СЂРєРµСЂ РѕС‚РјРµРЅС‹ РѕС‚ Р±РёР±Р»РёРѕС‚РµРєРё Task Parallel</param>
    /// <returns>Р”РѕРїРѕР»РЅРёС‚РµР»СЊРЅС‹Рµ СЃРІРѕР№СЃС‚РІР°</returns>
    public async Task<List<AttributeValueDto>?> GetPostAttributesAsync(Guid id, CancellationToken cancellationToken = default)
    {
        // Builds posts, then the id in "N" format, then attributes and get-all, so the id is part
        // of the path and the POST has no body.
        var url = _BaseUrl
            .Clone()
            .AddPathSegment(id.ToString("N"))
            .AddPathSegment("attributes")
            .AddPathSegment("get-all");

        using var response = await _HttpClient.PostAsync(url, null, cancellationToken).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
        {
            // A null result can come from 404 or from a JSON null body, while an empty list comes
            // only from a successful response holding an empty array.
            if (response.StatusCode == HttpStatusCode.NotFound)
            {
                return null;
            }

            throw await response.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        return await response.Content.ReadFromJsonAsync<List<AttributeValueDto>>(cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// РџРѕР»СѓС‡Р°РµС‚ РїРѕРґСЂР°Р·РґРµР»РµРЅРёРµ РґРѕР»Р¶РЅРѕСЃС‚Рё
    /// </summary>
    /// <param name="id">РРґРµРЅС‚РёС„РёРєР°С‚РѕСЂ РґРѕР»Р¶РЅРѕСЃС‚Рё</param>
    /// <param name="cancellationToken">РњР°СЂРєРµСЂ РѕС‚РјРµРЅС‹ РѕС‚ Р±РёР±Р»РёРѕС‚РµРєРё Task Parallel</param>
    /// <returns>РџРѕРґСЂР°Р·РґРµР»РµРЅРёРµ</returns>
    public async Task<UnitDto?> GetPostUnitAsync(Guid id, CancellationToken cancellationToken = default)
    {
        // Same id-in-path scheme as the other per-post reads, but with a single get-unit segment
        // instead of a collection name plus get-all.
        var url = _BaseUrl
            .Clone()
            .AddPathSegment(id.ToString("N"))
            .AddPathSegment("get-unit");

        using var response = await _HttpClient.PostAsync(url, null, cancellationToken).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
        {
            if (response.StatusCode == HttpStatusCode.NotFound)
            {
                return null;
            }

            throw await response.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        // Reads a single UnitDto rather than a list; a JSON null body gives null.
        return await response.Content.ReadFromJsonAsync<UnitDto>(cancellationToken).ConfigureAwait(false);
    }
    
    /// <summary>
    /// РџРѕР»СѓС‡Р°РµС‚ РїРѕР»СЊР·РѕРІР°С‚РµР»РµР№ РґРѕР»Р¶РЅРѕСЃС‚Рё
    /// </summary>
    /// <param name="id">РРґРµРЅС‚РёС„РёРєР°С‚РѕСЂ РґРѕР»Р¶РЅРѕСЃС‚Рё</param>
    /// <param name="cancellationToken">РњР°СЂРєРµСЂ РѕС‚РјРµРЅС‹ РѕС‚ Р±РёР±Р»РёРѕС‚РµРєРё Task Parallel</param>
    /// <returns>РџРѕР»СЊР·РѕРІР°С‚РµР»Рё РґРѕР»Р¶РЅРѕСЃС‚Рё</returns>
    public async Task<List<UserDto>?> GetPostUsersAsync(Guid id, CancellationToken cancellationToken = default)
    {
        // Same path shape as the attributes call, with users as the collection segment.
        var url = _BaseUrl
            .Clone()
            .AddPathSegment(id.ToString("N"))
            .AddPathSegment("users")
            .AddPathSegment("get-all");

        using var response = await _HttpClient.PostAsync(url, null, cancellationToken).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
        {
            if (response.StatusCode == HttpStatusCode.NotFound)
            {
                return null;
            }

            throw await response.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        return await response.Content.ReadFromJsonAsync<List<UserDto>>(cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// РџРѕР»СѓС‡Р°РµС‚ СЂРѕР»Рё РґРѕР»Р¶РЅРѕСЃС‚Рё
    /// </summary>
    /// <param name="id">РРґРµРЅС‚РёС„РёРєР°С‚РѕСЂ РґРѕР»Р¶РЅРѕСЃС‚Рё</param>
    /// <param name="cancellationToken">РњР°СЂРєРµСЂ РѕС‚РјРµРЅС‹ РѕС‚ Р±РёР±Р»РёРѕС‚РµРєРё Task Parallel</param>
    /// <returns>Р РѕР»Рё РґРѕР»Р¶РЅРѕСЃС‚Рё</returns>
    public async Task<List<RoleDto>?> GetPostRolesAsync(Guid id, CancellationToken cancellationToken = default)
    {
        // Same path shape again, with roles as the collection segment.
        var url = _BaseUrl
            .Clone()
            .AddPathSegment(id.ToString("N"))
            .AddPathSegment("roles")
            .AddPathSegment("get-all");

        using var response = await _HttpClient.PostAsync(url, null, cancellationToken);
        if (!response.IsSuccessStatusCode)
        {
            if (response.StatusCode == HttpStatusCode.NotFound)
            {
                return null;
            }

            throw await response.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        return await response.Content.ReadFromJsonAsync<List<RoleDto>>(cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// РџРѕР»СѓС‡Р°РµС‚ Р·Р°РјРµСЃС‚РёС‚РµР»РµР№ РґРѕР»Р¶РЅРѕСЃС‚Рё
    /// </summary>
    /// <param name="id">РРґРµРЅС‚РёС„РёРєР°С‚РѕСЂ РґРѕР»Р¶РЅРѕСЃС‚Рё</param>
    /// <param name="cancellationToken">РњР°СЂРєРµСЂ РѕС‚РјРµРЅС‹ РѕС‚ Р±РёР±Р»РёРѕС‚РµРєРё Task Parallel</param>
    /// <returns>Р—Р°РјРµСЃС‚РёС‚РµР»Рё РґРѕР»Р¶РЅРѕСЃС‚Рё</returns>
    public async Task<List<PostDto>?> GetPostDeputiesAsync(Guid id, CancellationToken cancellationToken = default)
    {
        // Deputies deserialize as PostDto, the same type GetByIdAsync and FindAsync return, not as
        // UserDto.
        var url = _BaseUrl
            .Clone()
            .AddPathSegment(id.ToString("N"))
            .AddPathSegment("deputies")
            .AddPathSegment("get-all");

        using var response = await _HttpClient.PostAsync(url, null, cancellationToken).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
        {
            if (response.StatusCode == HttpStatusCode.NotFound)
            {
                return null;
            }

            throw await response.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        return await response.Content.ReadFromJsonAsync<List<PostDto>>(cancellationToken).ConfigureAwait(false);
    }
}
