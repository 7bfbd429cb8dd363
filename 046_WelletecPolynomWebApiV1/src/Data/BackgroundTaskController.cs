using Asp.Versioning;
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.BackgroundTask;
using Welletec.Polynom.Web.Api.Data.Extensions;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.BackgroundTask;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Security;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Polynom.Web.Api.V1.Data;

/// <summary>
/// Контроллер для работы с фоновыми заданиями. 
/// </summary>
[ApiVersion("1")]
public class BackgroundTaskController : WebApiControllerBase
{
    /// <summary>
    /// Сервис отмены и удаления фоновых заданий.
    /// </summary>
    private IWorkerService WorkerService { get; }

    /// <summary>
    /// Хаб событий Polynom.Api.
    /// </summary>
    public IPolynomApiEventsHub PolynomApiEventsHub { get; }

    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="authorizationService"> Сервис авторизации. </param>
    /// <param name="services"> Сервисы. </param>
    /// <param name="workerService"> Сервис отмены и удаления фоновых заданий. </param>
    /// <param name="polynomApiEventsHub"> Хаб событий Polynom.Api. </param>
    public BackgroundTaskController(IPolynomAuthorizationService authorizationService, IServiceProvider services,
        IWorkerService workerService, IPolynomApiEventsHub polynomApiEventsHub)
        : base(authorizationService, services)
    {
        // This controller has no Authorize attribute, so any protection on these endpoints depends
        // on GetApi or the services behind it.
        WorkerService = workerService;
        PolynomApiEventsHub = polynomApiEventsHub;
    }

    /// <summary>
    /// Метод, предоставляющий информацию обо всех выполняемых заданиях пользователя. 
    /// </summary>
    /// <param name="cancellationToken"> Токен отмены. </param>
    /// <returns> Коллекция информации о фоновых заданиях. </returns>
    /// <remarks>
    /// Требования к доступу:
    /// <list type="bullet">
    /// <item>
    /// <description>Требуется разрешение на выполнение фоновой задачи из группы BackgroundTask.</description>
    /// </item>
    /// </list>
    /// </remarks>
    [HttpPost("GetAll")]
    public async Task<ActionResult<List<BackgroundTaskInfo>>> GetAll(CancellationToken cancellationToken)
    {
        // Only the tasks exposed by this caller's BackgroundTaskService are listed.
        IPolynomApi polynomApi = await GetApi(cancellationToken);
        var response = new List<BackgroundTaskInfo>();
        foreach (var backgroundTask in polynomApi.BackgroundTaskService.BackgroundTasks)
        {
            // Each task is reduced to its id, name and status, so internal task state is not
            // serialized to the client.
            response.Add(new BackgroundTaskInfo(backgroundTask.Id, backgroundTask.GetName(), backgroundTask.GetStatus()));
        }

        return Ok(response);
    }
    
    /// <summary>
    /// Метод добавление прав для справочника и его потомков.
    /// </summary>
    /// <param name="request"> Запрос. </param>
    /// <param name="cancellationToken"> Токен отмены. </param>
    /// <returns> Задача выполнения. </returns>
    /// <remarks>
    /// <list type="bullet">
    /// <item>
    /// <description>Требуется разрешение на выполнение фоновой задачи из группы BackgroundTask.</description>
    /// </item>
    /// <item>
    /// <description>Требуется право ManageRight на запрашиваемый объекты.</description>
    /// </item>
    /// <item>
    /// <description>Требуется право Element.Assign на родительский объект в контейнер прав.</description>
    /// </item>
    /// <item>
    /// <description>Требуется право View на запрашиваемый объекты.</description>
    /// </item> 
    /// </list> 
    /// </remarks>
    [HttpPost("AddRightForReference")]
    public async Task<ActionResult> AddRightForReference(IAddRightRequest request, 
        CancellationToken cancellationToken)
    {
        IPolynomApi polynomApi = await GetApi(cancellationToken);
        // The events hub is passed into the job so that it can report progress after this request
        // has already returned.
        var job = polynomApi.BackgroundTaskService.AddRightForReference(request.StructureItem,
            request.AccessSubject, PolynomApiEventsHub);
        // StartJob is not awaited, so Ok is returned as soon as the job has been started, not when
        // it finishes.
        polynomApi.BackgroundTaskService.StartJob(job);
        
        return Ok();
    }
    
    /// <summary>
    /// Метод удаления прав для справочника и его потомков.
    /// </summary>
    /// <param name="request"> Запрос. </param>
    /// <param name="cancellationToken"> Токен отмены. </param>
    /// <returns> Задача выполнения. </returns>
    /// <remarks>
    /// <list type="bullet">
    /// <item>
    /// <description>Требуется разрешение на выполнение фоновой задачи из группы BackgroundTask.</description>
    /// </item>
    /// <item>
    /// <description>Требуется право ManageRight на запрашиваемый объекты.</description>
    /// </item>
    /// <item>
    /// <description>Требуется право View на запрашиваемый объекты.</description>
    /// </item> 
    /// </list> 
    /// </remarks>
    [HttpPost("RemoveRightForReference")]
    public async Task<ActionResult> RemoveRightForReference(IRemoveRightRequest request, 
        CancellationToken cancellationToken)
    {
        IPolynomApi polynomApi = await GetApi(cancellationToken);
        // Unlike adding rights, removal needs no Element.Assign right on the rights container.
        var job = polynomApi.BackgroundTaskService.RemoveRightForReference(request.StructureItem,
            request.AccessSubject, PolynomApiEventsHub);
        polynomApi.BackgroundTaskService.StartJob(job);
        
        return Ok();
    }
    
    /// <summary>
    /// Метод, выполняющий отмену фоновой задачи.
    /// </summary>
    /// <param name="request"> Запрос. </param>
    /// <param name="cancellationToken"> Токен отмены. </param>
    /// <returns> Результат выполнения метода. </returns>
    [HttpPost("Cancel")]
    public async Task<ActionResult> Cancel(ICancelBackgroundTaskRequest request, CancellationToken cancellationToken)
    {
        IPolynomApi polynomApi = await GetApi(cancellationToken);
        // The search only covers this caller's own tasks, so a task id that belongs to another
        // user yields NotFound.
        IBackgroundTask? backgroundTask = polynomApi.BackgroundTaskService.BackgroundTasks.FirstOrDefault(x => x.Id == request.BackgroundTaskId);

        if (backgroundTask == null)
        {
            return NotFound();
        }

        // Cancel is requested and the response does not wait for the task to actually stop.
        backgroundTask.Cancel();
        
        return Ok();
    }
    
    /// <summary>
    /// Метод подписки клиента на событие обновления контейнера.
    /// </summary>
    /// <param name="identifier"> Файнд родительского объекта в БД. </param>
    /// <param name="cancellationToken"> Токен отмены. </param>
    /// <returns> Задача. </returns>
    [HttpPost("SubscribeOnStructureItem")]
    public async Task<ActionResult> SubscribeOnStructureItem(IdentifierRequest identifier, CancellationToken cancellationToken)
    {
        var polynomApi = await GetApi(cancellationToken);
        // The subscription is itself a background job, so it continues after the response has been
        // sent.
        var job = polynomApi.BackgroundTaskService.SubscribeOnStructureItem(identifier.ToIdentifiableObject(), PolynomApiEventsHub);
        polynomApi.BackgroundTaskService.StartJob(job);
        
        return Ok();
    }
}
