using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Extensions;
using System.Net.Http.Json;

namespace Welletec.Common.Web.Client;

/// <summary>
/// РљР»РёРµРЅС‚ РґР»СЏ СЂР°Р±РѕС‚С‹ СЃ РѕСЂРіР°РЅРёР·Р°С†РёРѕРЅРЅС‹РјРё РјРµС‚РѕРґР°РјРё
/// </summary>
public class OrganizationClient
{
    private readonly UrlBuilder _BaseUrl;
    private readonly HttpClient _HttpClient;

    /// <summary>
    /// РЎРѕР·РґР°РµС‚ СЌРєР·РµРјРїР»СЏСЂ РєР»Р°СЃСЃР° <see cref="OrganizationClient"/> СЃ СѓРєР°Р·Р°РЅРЅС‹Рј HTTP РєР»РёРµРЅС‚РѕРј
    /// </summary>
    /// <param name="httpClient">HTTP РєР»РёРµРЅС‚</param>
    public OrganizationClient(HttpClient httpClient)
    {
        // Sub-clients share this HttpClient, so its base address and headers apply to all of them.
        _BaseUrl = UrlBuilder.Parse("api/organization");
        _HttpClient = httpClient;

        Roles = new OrganizationRolesClient(_HttpClient);
        Users = new OrganizationUsersClient(_HttpClient);
        Posts = new OrganizationPostsClient(_HttpClient);
        Units = new OrganizationUnitsClient(_HttpClient);
    }

    /// <summary>
    /// РџРѕР»СѓС‡Р°РµС‚ РєР»РёРµРЅС‚Р° РґР»СЏ СЂР°Р±РѕС‚С‹ СЃ Р РѕР»СЏРјРё
    /// </summary>
    public OrganizationRolesClient Roles { get; }
    
    /// <summary>
    /// РџРѕР»СѓС‡Р°РµС‚ РєР»РёРµРЅС‚Р° РґР»СЏ СЂР°Р±РѕС‚С‹ СЃ РїРѕР»СЊР·РѕРІР°С‚РµР»СЏРјРё
    /// </summary>
    public OrganizationUsersClient Users { get; }

    /// <summary>
    /// РџРѕР»СѓС‡Р°РµС‚ РєР»РёРµРЅС‚Р° РґР»СЏ СЂР°Р±РѕС‚С‹ СЃ РґРѕР»Р¶РЅРѕСЃС‚СЏРјРё
    /// </summary>
    public OrganizationPostsClient Posts { get; }

    /// <summary>
    /// РџРѕР»СѓС‡Р°РµС‚ РєР»РёРµРЅС‚Р° РґР»СЏ СЂР°Р±РѕС‚С‹ СЃ РїРѕРґСЂР°Р·РґРµР»РµРЅРёСЏРјРё
    /// </summary>
    public OrganizationUnitsClient Units { get; }

    /// <summary>
    /// Р’С‹РїРѕР»РЅСЏРµС‚ РїСЂРѕРІРµСЂРєСѓ РЅР° СЂР°Р±РѕС‚Р°СЋС‰РёР№ СЃРµСЂРІРёСЃ Рё РїРѕР»СѓС‡Р°РµС‚ СЃРµСЂРІРµСЂРЅРѕРµ РІСЂРµРјСЏ РІ UTC
    /// </summary>
    public async Task<long?> GetTimestampAsync(CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone().AddPathSegment("timestamp");

        using var response = await _HttpClient.GetAsync(url, cancellationToken).ConfigureAwait(false);
        // Any non-2xx status throws; only the body's content decides the null result.
        if (!response.IsSuccessStatusCode)
        {
            throw await response.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        var content = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

        // The body must be a plain integer; an empty or non-numeric body yields null rather than
        // an exception.
        return string.IsNullOrEmpty(content) || long.TryParse(content, out var timestamp) is false ? null : timestamp;
    }

    /// <summary>
    /// РџРѕРёСЃРє СЃСѓС‰РЅРѕСЃС‚РµР№ РїРѕ РєСЂРёС‚РµСЂРёСЏРј
    /// </summary>
    /// <param name="request">Р—Р°РїСЂРѕСЃ</param>
    /// <param name="cancellationToken">РњР°СЂРєРµСЂ РѕС‚РјРµРЅС‹ РѕС‚ Р±РёР±Р»РёРѕС‚РµРєРё Task Parallel</param>
    public async Task<EntitiesDto> FindEntitiesAsync(FindEntitiesRequestDto request, CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone().AddPathSegment("find-entities");

        // Default serializer options are used here, unlike AuthenticationClient's explicit Web
        // options.
        using var response = await _HttpClient.PostAsJsonAsync(url, request, cancellationToken).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
        {
            throw await response.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        // A JSON null body becomes an empty EntitiesDto, so callers never get null.
        return await response.Content.ReadFromJsonAsync<EntitiesDto>(cancellationToken).ConfigureAwait(false) ?? new EntitiesDto();
    }
}
