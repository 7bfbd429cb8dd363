/*
 * Runs at most one organization import or validation at a time as a background Task<string> and
 * reports its progress. The public entry points choose between validation and a real import. The
 * private StartImport refuses to start while the previous task is in progress, drops a finished
 * one, and then stores a new OrganizationImporter and its task in shared fields. GetProcessState
 * maps the task status to a ProcessState. GetProcessDescription adds the importer's steps, current
 * step, report or error. For a real import, a continuation logs the outcome, saves the report as
 * an HTML file and writes an actions-log entry.
 */
using System.Diagnostics.CodeAnalysis;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.DataModels.Synchronization;
using Welletec.Common.Web.Extensions;
using Welletec.Common.Web.Repositories;
using Welletec.Common.Web.Server.Logging;
using Welletec.Extensions;

namespace Welletec.Common.Web.Server.Synchronization;

/// <summary>
/// Класс OrganizationImportService представляет службу импорта данных организации.
/// </summary>
/// <param name="logger">Объект для записи сообщений в журнал.</param>
[SuppressMessage("Maintainability", "CA1506: Avoid excessive class coupling")]
internal class OrganizationImportService(ILogger<OrganizationImportService> logger)
{
    private readonly ILogger<OrganizationImportService> _Logger = logger;

    /// <summary>
    /// _Importer and _Task are assigned together and cleared together. While both are null, no
    /// process exists and the state is Ready.
    /// </summary>
    private OrganizationImporter? _Importer;
    private Task<string>?         _Task;

    /// <summary> 
    /// Метод StartImport запускает процесс импорта данных организации.
    /// </summary>
    /// <param name="data">Объект, содержащий данные организации.</param>
    /// <param name="context">Объект, содержащий описание контекста обработки запроса.</param>
    public void StartImport(OrganizationDto data, HttpContext context)
    {
        StartImport(data, context, testOnly: false);
    }

    /// <summary> 
    /// Метод StartImportTest запускает процесс проверки данных организации перед импортом.
    /// </summary>
    /// <param name="data">Объект, содержащий данные организации.</param>
    /// <param name="context">Объект, содержащий описание контекста обработки запроса.</param>
    public void StartImportTest(OrganizationDto data, HttpContext context)
    {
        StartImport(data, context, testOnly: true);
    }

    /// <summary> 
    /// Метод GetProcessState возвращает состояние процесса импорта данных организации.
    /// </summary>
    public ProcessState GetProcessState()
    {
        // Before the first start there is no task, so the service reports Ready rather than a
        // finished state.
        if (_Task == null)
        {
            return ProcessState.Ready;
        }

        switch (_Task.Status)
        {
            // Tasks that have not started yet count as InProgress, just like running ones.
            // StartImport rejects a second start during this window as well.
            case TaskStatus.Created:
            case TaskStatus.WaitingForActivation:
            case TaskStatus.WaitingToRun:
                return ProcessState.InProgress;
            case TaskStatus.Running:
            case TaskStatus.WaitingForChildrenToComplete:
                return ProcessState.InProgress;
            case TaskStatus.RanToCompletion:
                return ProcessState.Succeed;
            case TaskStatus.Canceled:
                return ProcessState.Canceled;
            case TaskStatus.Faulted:
                return ProcessState.Faulted;
            // Only a value outside the TaskStatus members listed above reaches this branch.
            default:
                return ProcessState.Ready;
        }
    }

    /// <summary> 
    /// Метод GetProcessDescription возвращает объект, содержащий информацию о процессе импорта данных организации.
    /// </summary>
    public OrganizationImportProcessDto GetProcessDescription()
    {
        if (_Task == null || _Importer == null)
        {
            return new OrganizationImportProcessDto{ State = ProcessState.Ready };
        }

        var state = GetProcessState();
        var result = new OrganizationImportProcessDto{ State = state, Steps = _Importer.Steps.ToList() };

        switch (state)
        {
            case ProcessState.Ready:
            case ProcessState.InProgress:
                result.Step = _Importer.CurrentStep;
                break;
            case ProcessState.Succeed:
                // Reading Result does not block here, because Succeed comes only from
                // RanToCompletion. The string is the report returned by ValidateAsync or
                // ImportAsync.
                result.Report = _Task.Result;
                break;
            case ProcessState.Canceled:
                result.Step = _Importer.CurrentStep;
                break;
            case ProcessState.Faulted:
                result.Step = _Importer.CurrentStep;
                // A Faulted task always carries its AggregateException, which is why the
                // null-forgiving operator holds here.
                result.Error = _Task.Exception!.GetMessage();
                break;
            default:
                result.Step = _Importer.CurrentStep;
                break;
        }

        return result;
    }

    /// <summary> 
    /// Метод StartImport запускает процесс импорта или проверки данных организации.
    /// </summary>
    /// <param name="data">Объект, содержащий данные организации.</param>
    /// <param name="context">Объект, содержащий описание контекста обработки запроса.</param>
    /// <param name="testOnly">Признак, указывающий необходимо ли только проверить возможность импорта данных.</param>
    private void StartImport(OrganizationDto data, HttpContext context, bool testOnly)
    {
        // Only InProgress blocks a new start. A Succeed, Faulted or Canceled task is replaced, and
        // its report or error is no longer available from GetProcessDescription.
        if (GetProcessState() == ProcessState.InProgress)
        {
            throw new InvalidOperationException(Resources.ItIsNotAllowedToRunMoreThanOneOrganizationImportProcess);
        }

        if (_Task != null)
        {
            // The InProgress check above guarantees the task is complete, which Task.Dispose
            // requires.
            _Task.Dispose();

            _Task     = null;
            _Importer = null;
        }

        // If either service is missing from the request's provider, an InvalidOperationException
        // with no message is thrown before any importer is created.
        var repository = context.RequestServices.GetService<IRepository>();
        if (repository == null)
        {
            throw new InvalidOperationException();
        }

        var validator = context.RequestServices.GetService<IDataModelValidator>();
        if (validator == null)
        {
            throw new InvalidOperationException();
        }

        // The entry is built now, while the request's connection and headers are available. The
        // continuation fills in the timestamp and response body only after the import completes.
        var logEntry = new ActionsLogEntryDto
        {
            Action    = ActionType.ImportAll,
            UserId    = context.GetUserId(),
            IsSucceed = true,
            Request   = new ActionsLogEntryRequestDto
            {
                From        = context.Connection.RemoteIpAddress?.ToString() ?? string.Empty,
                Token       = context.Request.Headers.GetJwtAccessToken(),
                Method      = context.Request.Method,
                Path        = context.Request.Path,
                ContentType = context.Request.ContentType ?? string.Empty
            },
            Response = new ActionsLogEntryResponseDto
            {
                Status = StatusCodes.Status200OK
            }
        };

        _Importer = new OrganizationImporter(repository, validator);

        // Validation gets no continuation, so it writes no report file and no actions-log entry.
        // Its report is available only through GetProcessDescription.
        if (testOnly)
        {
            _Task = _Importer.ValidateAsync(data, CancellationToken.None);
        }
        else
        {
            _Task = _Importer.ImportAsync(data, CancellationToken.None);
            // The continuation runs once the import task has finished, whatever its final status.
            _Task.ContinueWith
            (
                async task =>
                {
                    // A faulted import is only logged. No report file or actions-log entry is
                    // written for it.
                    if (task.Status == TaskStatus.Faulted)
                    {
                        _Logger.LogError(task.Exception, "Не удалось произвести импорт данных организации");
                        return;
                    }

                    _Logger.LogInformation("Процесс импорта данных организации завершён");

                    // The name uses the UTC time with hyphens in place of colons. For example, a
                    // finish at 14:05:09 yields a name ending in "14-05-09".
                    var fileName = $"{DateTime.UtcNow:yyyy.MM.dd HH-mm-ss}";
                    try
                    {
                        // Reports go to reports/import under the product data directory, which is
                        // created on first use.
                        var directoryName = Path.Combine(Globals.ProductDataDirectory.FullName, "reports", "import");
                        if (!Directory.Exists(directoryName))
                        {
                            Directory.CreateDirectory(directoryName);
                        }

                        var reportPath = Path.Combine(directoryName, $"{fileName}.html");
                        await File.WriteAllTextAsync(reportPath, task.Result);
                    }
                    catch (Exception e)
                    {
                        // A failed save is only logged. The log entry below is still written and
                        // names the file anyway.
                        _Logger.LogError(e, "Не удалось сохранить отчёт об импорте данных организации");
                    }

                    logEntry.Timestamp         = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                    logEntry.Response.ContentType = "text/plain";
                    // The body holds the report name without its ".html" extension.
                    logEntry.Response.Body     = fileName;

                    await repository.ActionsLog.CreateAsync(logEntry.ToEntity());
                }
            );
        }

        _Logger.LogInformation("Запущен процесс импорта данных организации");
    }
}
