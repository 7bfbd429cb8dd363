using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Extensions;

namespace Welletec.Common.Web.Client;

/// <summary>
/// Клиент для управления комплектами изделий через Web API.
/// </summary>
public class ProductsKitsClient
{
    /// <summary>
    /// Every endpoint path of this client is built by adding segments to this base, so a change
    /// here moves all kit requests together.
    /// </summary>
    private readonly UrlBuilder _BaseUrl = UrlBuilder.Parse("api/products-kits");

    private readonly HttpClient _HttpClient;

    /// <summary>
    /// Инициализирует экземпляр клиента для управления комплектами изделий через Web API.
    /// </summary>
    /// <param name="httpClient">Клиент для отправки и получения HTTP запросов.</param>
    public ProductsKitsClient(HttpClient httpClient)
    {
        // The client only keeps the given HttpClient; its base address, headers and lifetime are
        // set by whoever created it.
        _HttpClient = httpClient;
    }

    /// <summary>
    /// Метод для получения списка всех комплектов изделий из хранилища.
    /// </summary>
    /// <param name="cancellationToken">Объект, предназначенный для распространения уведомлений о том, что операции следует отменить.</param>
    /// <returns>Список комплектов изделия, содержащих информацию о наименовании и описании.</returns>
    /// <exception cref="WebApiClientException">Если при выполнении запроса произошла ошибка.</exception>
    public async Task<List<ProductsKitDto>> GetAllAsync(CancellationToken cancellationToken = default)
    {
        // Each call starts from Clone() instead of adding segments to _BaseUrl directly, so the
        // shared base is used the same way by every method.
        var url = _BaseUrl.Clone()
            .AddPathSegment("get-all");
        // The list is read with POST and no body; the path alone selects the operation.
        var resp = await _HttpClient.PostAsync(url, content: null, cancellationToken)
            .ConfigureAwait(false);
        // Any non-success status, 404 included, becomes an exception here; an empty result comes
        // only from a success response.
        if (!resp.IsSuccessStatusCode)
        {
            throw await resp.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken)
                .ConfigureAwait(false);
        }
        // A JSON null body gives an empty list, so callers always get a list on success.
        return await resp.Content.ReadFromJsonAsync<List<ProductsKitDto>>(cancellationToken).ConfigureAwait(false)
               ?? [];
    }

    /// <summary>
    /// Метод для получения снапшота комплектов изделий.
    /// </summary>
    /// <param name="cancellationToken">Объект, предназначенный для распространения уведомлений о том, что операции следует отменить.</param>
    /// <returns>Снапшот комплектов изделий.</returns>
    /// <exception cref="WebApiClientException">Если при выполнении запроса произошла ошибка.</exception>
    public async Task<ProductsKitsSnapshotDto> GetSnapshotAsync(CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone()
            .AddPathSegment("get-snapshot");
        // Same pattern as GetAllAsync: POST with no body, and the path selects the operation.
        var resp = await _HttpClient.PostAsync(url, content: null, cancellationToken)
            .ConfigureAwait(false);
        if (!resp.IsSuccessStatusCode)
        {
            throw await resp.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken)
                .ConfigureAwait(false);
        }
        // A JSON null body gives a new empty snapshot instead of null, so callers never get null
        // on success.
        return await resp.Content.ReadFromJsonAsync<ProductsKitsSnapshotDto>(cancellationToken).ConfigureAwait(false)
               ?? new ProductsKitsSnapshotDto();
    }

    /// <summary>
    /// Метод для получения описания комплекта по указанному идентификатору.
    /// </summary>
    /// <param name="id">Идентификатор комплекта.</param>
    /// <param name="cancellationToken">Объект, предназначенный для распространения уведомлений о том, что операции следует отменить.</param>
    /// <returns>Описание комплекта если он был успешно найден в хранилище по указанному идентификатору; в противном случае null.</returns>
    /// <exception cref="WebApiClientException">Если при выполнении запроса произошла ошибка.</exception>
    public async Task<ProductsKitDto?> GetByIdAsync(Guid id, CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone()
            .AddPathSegment("get-by-id");
        // The id is sent as the raw request body, 32 hex digits with no hyphens ("N" format), not
        // as JSON; for example 00000000-0000-0000-0000-000000000001 is sent as
        // 00000000000000000000000000000001.
        var content = new StringContent(id.ToString("N"));
        var resp = await _HttpClient.PostAsync(url, content, cancellationToken)
            .ConfigureAwait(false);
        if (!resp.IsSuccessStatusCode)
        {
            // A 404 is the one failure status mapped to null, meaning the kit is unknown; other
            // failures still throw.
            if (resp.StatusCode == HttpStatusCode.NotFound)
            {
                return null;
            }
            throw await resp.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken)
                .ConfigureAwait(false);
        }
        // A JSON null body also gives null here, so null does not always mean 404.
        return await resp.Content.ReadFromJsonAsync<ProductsKitDto>(cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Метод для получения входящих в комплект изделий по указанному идентификатору.
    /// </summary>
    /// <param name="id">Идентификатор комплекта.</param>
    /// <param name="cancellationToken">Объект, предназначенный для распространения уведомлений о том, что операции следует отменить.</param>
    /// <returns>Описание комплекта если он был успешно найден в хранилище по указанному идентификатору; в противном случае null.</returns>
    /// <exception cref="WebApiClientException">Если при выполнении запроса произошла ошибка.</exception>
    public async Task<List<ProductsKitProductDto>?> GetKitProductsAsync(
        Guid id, CancellationToken cancellationToken = default)
    {
        // Unlike GetByIdAsync, the kit id goes into the path in "N" format, giving
        // api/products-kits/{id}/products/get-all.
        var url = _BaseUrl.Clone()
            .AddPathSegment(id.ToString("N"))
            .AddPathSegment("products")
            .AddPathSegment("get-all");
        var resp = await _HttpClient.PostAsync(url, content: null, cancellationToken)
            .ConfigureAwait(false);
        if (!resp.IsSuccessStatusCode)
        {
            // A 404 gives null, so callers can tell an unknown kit apart from a kit with no
            // products, which gives an empty list.
            if (resp.StatusCode == HttpStatusCode.NotFound)
            {
                return null;
            }
            throw await resp.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken)
                .ConfigureAwait(false);
        }
        // No empty-list fallback is applied, so a JSON null body also gives null.
        return await resp.Content.ReadFromJsonAsync<List<ProductsKitProductDto>>(cancellationToken)
            .ConfigureAwait(false);
    }
}
