using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Extensions;

namespace Welletec.Common.Web.Client;

/// <summary>
/// Клиент для управления профилями через Web API.
/// </summary>
public class ProfilesClient
{
    /// <summary>
    /// Every profile endpoint is built from this base path.
    /// </summary>
    private readonly UrlBuilder _BaseUrl = UrlBuilder.Parse("api/profiles");

    private readonly HttpClient _HttpClient;

    /// <summary>
    /// Инициализирует экземпляр клиента для управления профилями изделия через Web API.
    /// </summary>
    /// <param name="httpClient">Клиент для отправки и получения HTTP запросов.</param>
    public ProfilesClient(HttpClient httpClient)
    {
        _HttpClient = httpClient;
    }

    /// <summary>
    /// Метод для проверки наличия профиля изделия, комплекта или пользователя.
    /// </summary>
    /// <param name="request">Модель запроса.</param>
    /// <param name="cancellationToken">Объект, предназначенный для распространения уведомлений о том, что операции следует отменить.</param>
    /// <returns><see langword="true"/> если профиль существует; в противном случае - <see langword="false"/>.</returns>
    /// <exception cref="WebApiClientException">Если при выполнении запроса произошла ошибка.</exception>
    public async Task<bool> ExistsProfileAsync(ProfilesRequestDto request, CancellationToken cancellationToken = default)
    {
        // Existence is judged only by the status code; the response body is never read.
        var url = _BaseUrl.Clone()
            .AddPathSegment("exists-profile");
        var resp = await _HttpClient.PostAsJsonAsync(url, request, cancellationToken)
            .ConfigureAwait(false);
        if (!resp.IsSuccessStatusCode)
        {
            // A 404 means "does not exist" and gives false; any other non-success status throws,
            // so false never hides a server error.
            if (resp.StatusCode == HttpStatusCode.NotFound)
            {
                return false;
            }
            // Unlike the kit client, the awaits below do not use ConfigureAwait(false), so they
            // resume on the caller's synchronization context if there is one.
            throw await resp.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken);
        }

        // Any success status, whatever its body, counts as existing.
        return true;
    }

    /// <summary>
    /// Метод для получения списка профилей изделия или комплекта.
    /// </summary>
    /// <param name="request">Модель запроса.</param>
    /// <param name="cancellationToken">Объект, предназначенный для распространения уведомлений о том, что операции следует отменить.</param>
    /// <returns>Список профилей отфильтрированный по указанным критериям, содержащие информацию о пространстве имен, имени и описании.</returns>
    /// <exception cref="WebApiClientException">Если при выполнении запроса произошла ошибка.</exception>
    public async Task<List<ProfileDto>> GetProfilesAsync(
        ProfilesRequestDto request, CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone()
            .AddPathSegment("get-all");
        // Only ProductId is sent, as a plain-text body in "N" format; the other request fields
        // play no part in this call.
        var content = new StringContent(request.ProductId.ToString("N"));
        var resp = await _HttpClient.PostAsync(url, content, cancellationToken);
        if (!resp.IsSuccessStatusCode)
        {
            throw await resp.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken);
        }
        // A JSON null body gives an empty list.
        return await resp.Content.ReadFromJsonAsync<List<ProfileDto>>(cancellationToken) ?? [];
    }

    /// <summary>
    /// Метод для получения дерева профилей изделия комплекта или пользователя.
    /// </summary>
    /// <param name="request">Модель запроса.</param>
    /// <param name="cancellationToken">Объект, предназначенный для распространения уведомлений о том, что операции следует отменить.</param>
    /// <returns>Корневой элемент дерева профилей; в противном случае - <see langword="null"/>.</returns>
    /// <exception cref="WebApiClientException">Если при выполнении запроса произошла ошибка.</exception>
    public async Task<ProfileTreeNodeDto?> GetTreeAsync(
        ProfilesRequestDto request, CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone()
            .AddPathSegment("get-tree");
        // The whole request model is sent as JSON.
        var resp = await _HttpClient.PostAsJsonAsync(url, request, cancellationToken);
        if (!resp.IsSuccessStatusCode)
        {
            // A 404 gives null when there is no tree for the request.
            if (resp.StatusCode == HttpStatusCode.NotFound)
            {
                return null;
            }
            throw await resp.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken);
        }

        return await resp.Content.ReadFromJsonAsync<ProfileTreeNodeDto>(cancellationToken);
    }

    /// <summary>
    /// Метод для создания дерева профилей изделия, комплекта или пользователя.
    /// </summary>
    /// <param name="request">Модель запроса.</param>
    /// <param name="cancellationToken">Объект, предназначенный для распространения уведомлений о том, что операции следует отменить.</param>
    /// <exception cref="WebApiClientException">Если при выполнении запроса произошла ошибка.</exception>
    public async Task UpdateTreeAsync(
        ProfilesTreeNodeRequestDto request, CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone()
            .AddPathSegment("update-tree");
        // The whole node tree is sent in the request body; the call returns nothing on success.
        var resp = await _HttpClient.PostAsJsonAsync(url, request, cancellationToken);
        if (!resp.IsSuccessStatusCode)
        {
            throw await resp.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken);
        }
    }

    /// <summary>
    /// Метод для проверки наличия пространства имен профиля изделия или комплекта.
    /// </summary>
    /// <param name="request">Модель запроса.</param>
    /// <param name="cancellationToken">Объект, предназначенный для распространения уведомлений о том, что операции следует отменить.</param>
    /// <returns><see langword="true"/> если пространство имен существует; в противном случае - <see langword="false"/>.</returns>
    /// <exception cref="WebApiClientException">Если при выполнении запроса произошла ошибка.</exception>
    public async Task<bool> ExistsNodeAsync(ProfilesRequestDto request, CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone()
            .AddPathSegment("exists-node");
        // The check is by status only, as in ExistsProfileAsync: 404 gives false, other failures
        // throw.
        var resp = await _HttpClient.PostAsJsonAsync(url, request, cancellationToken);
        if (!resp.IsSuccessStatusCode)
        {
            if (resp.StatusCode == HttpStatusCode.NotFound)
            {
                return false;
            }
            throw await resp.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken);
        }

        return true;
    }

    /// <summary>
    /// Метод для получения списка элементов первого уровня в пространстве имен профиля изделия или комплекта.
    /// </summary>
    /// <param name="request">Модель запроса.</param>
    /// <param name="cancellationToken">Объект, предназначенный для распространения уведомлений о том, что операции следует отменить.</param>
    /// <returns>Список пространств имен отфильтрированный по указанным критериям; в противном случае - <see langword="null"/>.</returns>
    /// <exception cref="WebApiClientException">Если при выполнении запроса произошла ошибка.</exception>
    public async Task<List<ProfileNodeDto>> GetNodesAsync(
        ProfilesRequestDto request, CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone()
            .AddPathSegment("get-nodes");
        var resp = await _HttpClient.PostAsJsonAsync(url, request, cancellationToken);
        if (!resp.IsSuccessStatusCode)
        {
            // A 404 gives null while a JSON null body gives an empty list, so the two cases stay
            // distinct.
            if (resp.StatusCode == HttpStatusCode.NotFound)
            {
                return null;
            }
            throw await resp.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken);
        }

        return await resp.Content.ReadFromJsonAsync<List<ProfileNodeDto>>(cancellationToken) ?? [];
    }

    /// <summary>
    /// Метод для добавления пространства имен профиля изделия или комплектности.
    /// </summary>
    /// <param name="request">Модель запроса.</param>
    /// <param name="cancellationToken">Объект, предназначенный для распространения уведомлений о том, что операции следует отменить.</param>
    /// <exception cref="WebApiClientException">Если при выполнении запроса произошла ошибка.</exception>
    public async Task CreateNodeAsync(
        ProfilesNodeRequestDto request, CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone()
            .AddPathSegment("add-node");
        // The call returns nothing on success; any failure, including a 404, throws.
        var resp = await _HttpClient.PostAsJsonAsync(url, request, cancellationToken);
        if (!resp.IsSuccessStatusCode)
        {
            throw await resp.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken);
        }
    }

    /// <summary>
    /// Метод для гарантированного добавления пространства имен профиля изделия или комплектности.
    /// </summary>
    /// <param name="request">Модель запроса.</param>
    /// <param name="cancellationToken">Объект, предназначенный для распространения уведомлений о том, что операции следует отменить.</param>
    /// <exception cref="WebApiClientException">Если при выполнении запроса произошла ошибка.</exception>
    public async Task EnsureNodeAsync(
        ProfilesRequestDto request, CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone()
            .AddPathSegment("ensure-node");
        // This takes the plain request model, not a node request, so only the identifying fields
        // are sent.
        var resp = await _HttpClient.PostAsJsonAsync(url, request, cancellationToken);
        if (!resp.IsSuccessStatusCode)
        {
            throw await resp.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken);
        }
    }

    /// <summary>
    /// Метод для обновления пространства имен профиля изделия или комплектности.
    /// </summary>
    /// <param name="request">Модель запроса.</param>
    /// <param name="cancellationToken">Объект, предназначенный для распространения уведомлений о том, что операции следует отменить.</param>
    /// <exception cref="WebApiClientException">Если при выполнении запроса произошла ошибка.</exception>
    public async Task UpdateNodeAsync(
        ProfilesNodeRequestDto request, CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone()
            .AddPathSegment("update-node");
        // Same request model as CreateNodeAsync; only the path segment tells the server to update.
        var resp = await _HttpClient.PostAsJsonAsync(url, request, cancellationToken);
        if (!resp.IsSuccessStatusCode)
        {
            throw await resp.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken);
        }
    }

    /// <summary>
    /// Метод для удаления пространства имен и всех его дочерних элементов у профиля
    /// изделия комплекта или пользователя.
    /// </summary>
    /// <param name="request">Модель запроса.</param>
    /// <param name="cancellationToken">Объект, предназначенный для распространения уведомлений о том, что операции следует отменить.</param>
    /// <exception cref="WebApiClientException">Если при выполнении запроса произошла ошибка.</exception>
    public async Task DeleteNodeAsync(
        ProfilesRequestDto request, CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone()
            .AddPathSegment("delete-node");
        // Per the summary, the node and all its children are removed; DeleteNodesAsync keeps the
        // node itself.
        var resp = await _HttpClient.PostAsJsonAsync(url, request, cancellationToken);
        if (!resp.IsSuccessStatusCode)
        {
            throw await resp.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken);
        }
    }

    /// <summary>
    /// Метод для удаления всех дочерних элементов указанного пространства имен
    /// профиля изделия, комплекта или пользователя.
    /// </summary>
    /// <param name="request">Модель запроса.</param>
    /// <param name="cancellationToken">Объект, предназначенный для распространения уведомлений о том, что операции следует отменить.</param>
    /// <exception cref="WebApiClientException">Если при выполнении запроса произошла ошибка.</exception>
    public async Task DeleteNodesAsync(
        ProfilesRequestDto request, CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone()
            .AddPathSegment("delete-nodes");
        // Only the children of the node at the request path are removed.
        var resp = await _HttpClient.PostAsJsonAsync(url, request, cancellationToken);
        if (!resp.IsSuccessStatusCode)
        {
            throw await resp.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken);
        }
    }

    /// <summary>
    /// Метод для проверки наличия параметра в пространстве имен профиля изделия или комплекта.
    /// </summary>
    /// <param name="request">Модель запроса.</param>
    /// <param name="cancellationToken">Объект, предназначенный для распространения уведомлений о том, что операции следует отменить.</param>
    /// <returns><see langword="true"/> если параметр существует; в противном случае - <see langword="false"/>.</returns>
    /// <exception cref="WebApiClientException">Если при выполнении запроса произошла ошибка.</exception>
    public async Task<bool> ExistsParameterAsync(
        ProfilesRequestDto request, CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone()
            .AddPathSegment("exists-parameter");
        // The check is by status only: 404 gives false, other failures throw.
        var resp = await _HttpClient.PostAsJsonAsync(url, request, cancellationToken);
        if (!resp.IsSuccessStatusCode)
        {
            if (resp.StatusCode == HttpStatusCode.NotFound)
            {
                return false;
            }
            throw await resp.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken);
        }

        return true;
    }

    /// <summary>
    /// Метод для получения списка параметров в пространстве имен профиля изделия или комплекта.
    /// </summary>
    /// <param name="request">Модель запроса.</param>
    /// <param name="cancellationToken">Объект, предназначенный для распространения уведомлений о том, что операции следует отменить.</param>
    /// <returns>Список параметров отфильтрированный по указанным критериям; в противном случае - <see langword="null"/>.</returns>
    /// <exception cref="WebApiClientException">Если при выполнении запроса произошла ошибка.</exception>
    public async Task<List<ProfileParameterDto>> GetParametersAsync(
        ProfilesRequestDto request, CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone()
            .AddPathSegment("get-parameters");
        var resp = await _HttpClient.PostAsJsonAsync(url, request, cancellationToken);
        if (!resp.IsSuccessStatusCode)
        {
            // A 404 gives null, and a JSON null body gives an empty list.
            if (resp.StatusCode == HttpStatusCode.NotFound)
            {
                return null;
            }
            throw await resp.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken);
        }

        return await resp.Content.ReadFromJsonAsync<List<ProfileParameterDto>>(cancellationToken) ?? [];
    }

    /// <summary>
    /// Метод для получения модели параметра в пространстве имен профиля изделия или комплекта.
    /// </summary>
    /// <param name="request">Модель запроса.</param>
    /// <param name="cancellationToken">Объект, предназначенный для распространения уведомлений о том, что операции следует отменить.</param>
    /// <returns>Параметр если он был успешно найден по указанным критериям; в противном случае - <see langword="null"/>.</returns>
    /// <exception cref="WebApiClientException">Если при выполнении запроса произошла ошибка.</exception>
    public async Task<ProfileParameterDto?> GetParameterAsync(
        ProfilesRequestDto request, CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone()
            .AddPathSegment("get-parameter");
        var resp = await _HttpClient.PostAsJsonAsync(url, request, cancellationToken);
        if (!resp.IsSuccessStatusCode)
        {
            // A 404 gives null; a JSON null body also gives null.
            if (resp.StatusCode == HttpStatusCode.NotFound)
            {
                return null;
            }
            throw await resp.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken);
        }

        return await resp.Content.ReadFromJsonAsync<ProfileParameterDto?>(cancellationToken);
    }

    /// <summary>
    /// Метод для получения значения параметра в пространстве имен профиля изделия или комплекта.
    /// </summary>
    /// <param name="request">Модель запроса.</param>
    /// <param name="cancellationToken">Объект, предназначенный для распространения уведомлений о том, что операции следует отменить.</param>
    /// <returns>Значение параметра если он был успешно найден по указанным критериям; в противном случае - <see langword="null"/>.</returns>
    /// <exception cref="WebApiClientException">Если при выполнении запроса произошла ошибка.</exception>
    public async Task<string?> GetParameterValueAsync(
        ProfilesRequestDto request, CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone()
            .AddPathSegment("get-parameter-value");
        // A 404 gives null, so a missing parameter can be told apart from an empty value, which
        // gives "".
        var resp = await _HttpClient.PostAsJsonAsync(url, request, cancellationToken);
        if (!resp.IsSuccessStatusCode)
        {
            if (resp.StatusCode == HttpStatusCode.NotFound)
            {
                return null;
            }
            throw await resp.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken);
        }

        // The body is returned as raw text with no JSON decoding, so any quotes or escapes the
        // server writes reach the caller unchanged.
        return await resp.Content.ReadAsStringAsync(cancellationToken);
    }

    /// <summary>
    /// Метод для добавления параметра в пространстве имен профиля изделия или комплекта.
    /// </summary>
    /// <param name="request">Модель запроса.</param>
    /// <param name="cancellationToken">Объект, предназначенный для распространения уведомлений о том, что операции следует отменить.</param>
    /// <exception cref="WebApiClientException">Если при выполнении запроса произошла ошибка.</exception>
    public async Task CreateParameterAsync(
        ProfilesParameterRequestDto request, CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone()
            .AddPathSegment("add-parameter");
        // Create, ensure and update share the same request model; only the path segment picks the
        // operation.
        var resp = await _HttpClient.PostAsJsonAsync(url, request, cancellationToken);
        if (!resp.IsSuccessStatusCode)
        {
            throw await resp.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken);
        }
    }

    /// <summary>
    /// Метод для гарантированного добавления параметра в пространстве имен профиля изделия или комплекта.
    /// </summary>
    /// <param name="request">Модель запроса.</param>
    /// <param name="cancellationToken">Объект, предназначенный для распространения уведомлений о том, что операции следует отменить.</param>
    /// <exception cref="WebApiClientException">Если при выполнении запроса произошла ошибка.</exception>
    public async Task EnsureParameterAsync(
        ProfilesParameterRequestDto request, CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone()
            .AddPathSegment("ensure-parameter");
        var resp = await _HttpClient.PostAsJsonAsync(url, request, cancellationToken);
        if (!resp.IsSuccessStatusCode)
        {
            throw await resp.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken);
        }
    }

    /// <summary>
    /// Метод для обновления описания параметра в пространстве имен профиля изделия или комплекта.
    /// </summary>
    /// <param name="request">Модель запроса.</param>
    /// <param name="cancellationToken">Объект, предназначенный для распространения уведомлений о том, что операции следует отменить.</param>
    /// <exception cref="WebApiClientException">Если при выполнении запроса произошла ошибка.</exception>
    public async Task UpdateParameterAsync(
        ProfilesParameterRequestDto request, CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone()
            .AddPathSegment("update-parameter");
        var resp = await _HttpClient.PostAsJsonAsync(url, request, cancellationToken);
        if (!resp.IsSuccessStatusCode)
        {
            throw await resp.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken);
        }
    }

    /// <summary>
    /// Метод для обновления значения параметра в пространстве имен профиля изделия или комплекта.
    /// </summary>
    /// <param name="request">Модель запроса.</param>
    /// <param name="cancellationToken">Объект, предназначенный для распространения уведомлений о том, что операции следует отменить.</param>
    /// <exception cref="WebApiClientException">Если при выполнении запроса произошла ошибка.</exception>
    public async Task UpdateParameterValueAsync(
        ProfilesParameterValueRequestDto request, CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone()
            .AddPathSegment("update-parameter-value");
        // Only the value is changed here; UpdateParameterAsync changes the description.
        var resp = await _HttpClient.PostAsJsonAsync(url, request, cancellationToken);
        if (!resp.IsSuccessStatusCode)
        {
            throw await resp.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken);
        }
    }

    /// <summary>
    /// Метод для удаления параметра из пространства имен профиля изделия или комплекта.
    /// </summary>
    /// <param name="request">Модель запроса.</param>
    /// <param name="cancellationToken">Объект, предназначенный для распространения уведомлений о том, что операции следует отменить.</param>
    /// <exception cref="WebApiClientException">Если при выполнении запроса произошла ошибка.</exception>
    public async Task DeleteParameterAsync(
        ProfilesRequestDto request, CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone()
            .AddPathSegment("delete-parameter");
        // A 404 throws like any other failure; callers that treat "already gone" as success must
        // catch it.
        var resp = await _HttpClient.PostAsJsonAsync(url, request, cancellationToken);
        if (!resp.IsSuccessStatusCode)
        {
            throw await resp.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken);
        }
    }

    /// <summary>
    /// Метод для удаления параметров из указанного пространства имен профиля изделия или комплекта.
    /// </summary>
    /// <param name="request">Модель запроса.</param>
    /// <param name="cancellationToken">Объект, предназначенный для распространения уведомлений о том, что операции следует отменить.</param>
    /// <exception cref="WebApiClientException">Если при выполнении запроса произошла ошибка.</exception>
    public async Task DeleteParametersAsync(
        ProfilesRequestDto request, CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone()
            .AddPathSegment("delete-parameters");
        var resp = await _HttpClient.PostAsJsonAsync(url, request, cancellationToken);
        if (!resp.IsSuccessStatusCode)
        {
            throw await resp.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken);
        }
    }

    /// <summary>
    /// Метод для добавления в профиль изделия, комплекта или пользователя дерева пространств имен
    /// и их параметров, предварительно импортированных из файла `xml`.
    /// </summary>
    /// <param name="request">Модель запроса.</param>
    /// <param name="cancellationToken">Объект, предназначенный для распространения уведомлений о том, что операции следует отменить.</param>
    /// <exception cref="WebApiClientException">Если при выполнении запроса произошла ошибка.</exception>
    public async Task ImportNodeAsync(
        ProfilesImportRequestDto request, CancellationToken cancellationToken = default)
    {
        // The upload is checked before any request is sent, so a missing file throws
        // ArgumentException rather than WebApiClientException.
        if (request.Data == null)
        {
            throw new ArgumentException("Не заданы импортируемые данные.");
        }
        // The uploaded file's own name is passed on so the server sees the original file name in
        // the multipart part.
        await ImportNodeAsync(request, request.Data.OpenReadStream(), request.Data.FileName, cancellationToken);
    }

    /// <summary>
    /// Метод для добавления в профиль изделия, комплекта или пользователя дерева пространств имен
    /// и их параметров, предварительно импортированных из файла `xml`.
    /// </summary>
    /// <param name="request">Модель запроса.</param>
    /// <param name="data">Содержимое файла импорта.</param>
    /// <param name="cancellationToken">Объект, предназначенный для распространения уведомлений о том, что операции следует отменить.</param>
    /// <exception cref="WebApiClientException">Если при выполнении запроса произошла ошибка.</exception>
    public async Task ImportNodeAsync(
        ProfilesRequestDto request, Stream data, CancellationToken cancellationToken = default)
    {
        // No file name is known for a bare stream, so an empty name is sent.
        await ImportNodeAsync(request, data, string.Empty, cancellationToken);
    }

    /// <summary>
    /// Метод для экспорта в файл `xml` дерева пространств имен указанного профиля изделия, комплекта
    /// или пользователя и их параметров.
    /// </summary>
    /// <param name="request">Модель запроса.</param>
    /// <param name="cancellationToken">Объект, предназначенный для распространения уведомлений о том, что операции следует отменить.</param>
    /// <returns>Содержимое файла экспорта.</returns>
    /// <exception cref="WebApiClientException">Если при выполнении запроса произошла ошибка.</exception>
    public async Task<Stream> ExportNodeAsync(
        ProfilesRequestDto request, CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone()
            .AddPathSegment("export");
        var resp = await _HttpClient.PostAsJsonAsync(url, request, cancellationToken);
        if (!resp.IsSuccessStatusCode)
        {
            throw await resp.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken);
        }

        // The returned stream is read from the response content; the caller owns it and should
        // dispose it after reading.
        return await resp.Content.ReadAsStreamAsync(cancellationToken);
    }

    /// <summary>
    /// Shared by both public overloads; it builds a multipart/form-data body instead of JSON so the
    /// file can be sent as a binary stream.
    /// </summary>
    private async Task ImportNodeAsync(
        ProfilesRequestDto request, Stream data, string fileName, CancellationToken cancellationToken = default)
    {
        var url = _BaseUrl.Clone()
            .AddPathSegment("import");
        // Form field names come from nameof of the DTO properties, so renaming those properties
        // changes the wire names too. The ids use the "D" format with hyphens, unlike the "N"
        // format used elsewhere.
        var content = new MultipartFormDataContent
        {
            { new StringContent(request.ProductId.ToString("D")), nameof(ProfilesRequestDto.ProductId) },
            { new StringContent(request.UserId?.ToString("D") ?? string.Empty), nameof(ProfilesRequestDto.UserId) }
        };
        // Each path segment is added as its own repeated "Path[]" field, in order, so the server
        // gets a list; for example the path ["a","b"] gives two fields, Path[]=a then Path[]=b.
        foreach (var pathSegment in request.Path)
        {
            content.Add(new StringContent(pathSegment), $"{nameof(ProfilesRequestDto.Path)}[]");
        }
        // The file part is added last and reads the caller's stream as the request is sent; the
        // stream must stay open until the call completes.
        content.Add(new StreamContent(data), nameof(ProfilesImportRequestDto.Data), fileName);
        var resp = await _HttpClient.PostAsync(url, content, cancellationToken);
        if (!resp.IsSuccessStatusCode)
        {
            throw await resp.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken);
        }
    }
}
