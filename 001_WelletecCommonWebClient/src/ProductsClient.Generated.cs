/*
 * Typed async client for the product endpoints under api/products. Each method clones the base URL
 * builder, adds segments, POSTs through the injected HttpClient, and either reads the JSON body or
 * throws the exception from ToWebApiClientExceptionAsync; the id-based lookups return null on a
 * 404.
 */
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Extensions;
using System.Net.Http.Json;
using System.Text.Json;

namespace Welletec.Common.Web.Client;

/// <summary>
/// Методы для работы с продуктами
/// </summary>
public class ProductsClient
{
    /// <summary>
    /// This is the shared base path. Methods clone it before appending segments, so the field is
    /// reused unchanged.
    /// </summary>
    private readonly UrlBuilder _BaseUrl;
    private readonly HttpClient _HttpClient;

    /// <summary>
    /// The passed-in HttpClient is stored and never disposed here, so its lifetime stays with the
    /// caller.
    /// </summary>
    public ProductsClient(HttpClient httpClient)
    {
        _BaseUrl = UrlBuilder.Parse("api/products");
        _HttpClient = httpClient;
    }

    /// <summary>
    /// Получить все продукты
    /// </summary>
    public async Task<List<ProductDto>> GetAllAsync(CancellationToken cancellationToken = default)
    {
        // A 404 throws like any other failure, and a JSON null body becomes an empty list.
        var requestUrl = _BaseUrl.Clone().AddPathSegment("get-all").ToString();
        using var response = await _HttpClient.PostAsync(requestUrl, null, cancellationToken).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
            throw await response.ToWebApiClientExceptionAsync(null, cancellationToken).ConfigureAwait(false);
        else
            return await response.Content.ReadFromJsonAsync<List<ProductDto>>(cancellationToken).ConfigureAwait(false) ?? new List<ProductDto>();
    }

    /// <summary>
    /// Получить продукт по идентификатору
    /// </summary>
    public async Task<ProductDto?> GetByIdAsync(Guid id, CancellationToken cancellationToken = default)
    {
        var requestUrl = _BaseUrl.Clone().AddPathSegment("get-by-id").ToString();
        // The id is sent as a plain-text body in N format, so 0f8fad5b-d9cb-469f-a165-70867728950e
        // goes as 0f8fad5bd9cb469fa16570867728950e.
        var requestContent = new StringContent(id.ToString("N"));
        using var response = await _HttpClient.PostAsync(requestUrl, requestContent, cancellationToken).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
            if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                return null;
            else
                throw await response.ToWebApiClientExceptionAsync(null, cancellationToken).ConfigureAwait(false);
        else
            return await response.Content.ReadFromJsonAsync<ProductDto>(cancellationToken).ConfigureAwait(false);
    }

    ///<summary>
    /// Получить комопненты продукта
    /// </summary>
    public async Task<ProductComponentsDto?> GetProductComponentsAsync(Guid id, CancellationToken cancellationToken = default)
    {
        // This path puts the id in D format, with hyphens, for example
        // api/products/0f8fad5b-d9cb-469f-a165-70867728950e/get-components, while GetByIdAsync
        // sends the N form in its body.
        var requestUrl = _BaseUrl.Clone().AddPathSegment(id.ToString("D")).AddPathSegment("get-components").ToString();
        using var response = await _HttpClient.PostAsync(requestUrl, null, cancellationToken).ConfigureAwait(false);
        // The first else belongs to the 404 check and yields null, the second returns the body,
        // and a JSON null body also gives null.
        if (!response.IsSuccessStatusCode)
            if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                return null;
            else
                throw await response.ToWebApiClientExceptionAsync(null, cancellationToken).ConfigureAwait(false);
        else
            return await response.Content.ReadFromJsonAsync<ProductComponentsDto>(cancellationToken).ConfigureAwait(false);
    }
}
