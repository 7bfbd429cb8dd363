using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Web.Administrator.Api.Core;
using Welletec.Polynom.Web.Administrator.Api.Handlers;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.PartLib;
using Welletec.Polynom.Web.Env;
using Asp.Versioning;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Polynom.Web.Administrator.Api.Endpoints;

/// <summary>
/// Контроллер библиотеки сборок.
/// </summary>
[ApiVersionNeutral]
public class PartLibController : AdministratorControllerBase
{
    /// <summary>
    /// Создает экземпляр <see cref="PartLibController"/>.
    /// </summary>
    /// <param name="services">Провайдер сервисов.</param>
    public PartLibController(IServiceProvider services)
        : base(services)
    {
    }

    /// <summary>
    /// Проверить наличие библиотеки сборок по пути.
    /// </summary>
    /// <param name="request">Запрос.</param>
    /// <param name="cancellationToken">Признак отмены.</param>
    [HttpPost(nameof(ExistsPath))]
    public async Task ExistsPath(
        IExistsPartLibPathRequest request,
        CancellationToken cancellationToken = default)
    {
        // No value is returned; success is an empty response, so failure can only surface as an
        // exception from the handler.
        await GetRequestHandler<PartLibRequestHandler>().ExistsPathAsync(request, cancellationToken);
    }

    /// <summary>
    /// Получить путь к библиотеке сборок по идентификатору его хранилища.
    /// </summary>
    /// <param name="partLibRequest">Запрос.</param>
    /// <param name="cancellationToken">Признак отмены.</param>
    /// <returns>Путь к библиотеке сборок.</returns>
    [HttpPost(nameof(GetPath))]
    public async Task<string> GetPath(
        IGetPartLibPathRequest partLibRequest,
        CancellationToken cancellationToken = default)
    {
        // The path comes from the handler, looked up by storage identifier.
        return await GetRequestHandler<PartLibRequestHandler>().GetPath(partLibRequest, cancellationToken);
    }

    /// <summary>
    /// Получить путь к библиотеке сборок в файловой системе текущей администрируемой платформы.
    /// </summary>
    /// <param name="cancellationToken">Признак отмены.</param>
    /// <returns>Путь к библиотеке сборок.</returns>
    [HttpPost(nameof(GetRootPath))]
    public async Task<string> GetRootPath(CancellationToken cancellationToken = default)
    {
        // This reads the environment value synchronously; the method is async only for signature
        // consistency, so the token is unused.
        return WebServerEnvironment.PartLibPath;
    }

    /// <summary>
    /// Получить список прав папок хранилищ библиотек сборок.
    /// </summary>
    /// <param name="cancellationToken">Признак отмены.</param>
    /// <returns>Список прав директорий библиотек сборок.</returns>
    [HttpPost(nameof(GetAll))]
    public async Task<List<string>> GetAll(CancellationToken cancellationToken = default)
    {
        // The list of strings is returned as produced by the handler.
        return await GetRequestHandler<PartLibRequestHandler>().GetAll(cancellationToken);
    }

    /// <summary>
    /// Создать папку для хранения библиотеки сборок и подключиться к ее хранилищу.
    /// </summary>
    /// <param name="partLibRequest">Запрос.</param>
    /// <param name="cancellationToken">Признак отмены.</param>
    [HttpPost(nameof(Create))]
    public async Task Create(
        ICreatePartLibRequest partLibRequest,
        CancellationToken cancellationToken = default)
    {
        // Folder creation and connection happen in the handler as one call, so a failure there
        // leaves whatever state the handler reached.
        await GetRequestHandler<PartLibRequestHandler>().Create(partLibRequest, cancellationToken);
    }

    /// <summary>
    /// Подключиться к хранилищу библиотеки сборок.
    /// </summary>
    /// <param name="partLibRequest">Запрос.</param>
    /// <param name="cancellationToken">Признак отмены.</param>
    [HttpPost(nameof(Connect))]
    public async Task Connect(
        IConnectPartLibRequest partLibRequest,
        CancellationToken cancellationToken = default)
    {
        // Connecting uses an existing storage, unlike Create, which makes the folder first.
        await GetRequestHandler<PartLibRequestHandler>().Connect(partLibRequest, cancellationToken);
    }

    /// <summary>
    /// Отключиться от хранилища библиотеки сборок.
    /// </summary>
    /// <param name="partLibRequest">Запрос.</param>
    /// <param name="cancellationToken">Признак отмены.</param>
    [HttpPost(nameof(Disconnect))]
    public async Task Disconnect(
        IDisconnectPartLibRequest partLibRequest,
        CancellationToken cancellationToken = default)
    {
        // Disconnecting is delegated to the handler and returns an empty response on success.
        await GetRequestHandler<PartLibRequestHandler>().Disconnect(partLibRequest, cancellationToken);
    }
}
