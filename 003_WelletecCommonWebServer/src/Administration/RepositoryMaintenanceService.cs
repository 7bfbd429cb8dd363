/*
 * Runs repository backups and restores as background tasks and lets callers poll their state by a
 * process id built from the provider and the lowercased database name. Both start methods check
 * and update two task dictionaries under one lock, so a backup and a restore for the same id
 * cannot be in progress together. A finished task stays recorded until the next start for that id
 * replaces it. Backups are written as .dtzip files under the product data directory, while
 * restores and the archive list also look in a relative archives folder.
 */
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Repositories;
using Welletec.Common.Web.Repositories;
using Welletec.Data;
using Welletec.Extensions;

namespace Welletec.Common.Web.Server.Administration;

class RepositoryMaintenanceService
{
    /// <summary>
    /// Relative path, so it resolves against the process's current directory, not the product data
    /// directory.
    /// </summary>
    private static readonly string _BaseArchivesDirectory = Path.Combine("archives", "repository");
    private static readonly string _ArchivesDirectory = Path.Combine(Globals.ProductDataDirectory.FullName, "archives", "repository");
    private readonly ILogger<RepositoryMaintenanceService> _Logger;
    private readonly object _LockObject = new();
    /// <summary>
    /// Keyed by process id and touched only while _LockObject is held. Each entry is the export
    /// task itself, not its logging continuation.
    /// </summary>
    private readonly Dictionary<string, Task> _BackupTasks = [];
    private readonly Dictionary<string, Task> _RestoreTasks = [];

    public RepositoryMaintenanceService(ILogger<RepositoryMaintenanceService> logger)
    {
        _Logger = logger;
    }

    public string StartBackup(RepositoryLocation location)
    {
        var builder = DbConnectionStringBuilder.Parse(location);

        if (string.IsNullOrEmpty(builder?.InitialCatalog))
            throw new InvalidOperationException("Наименование базы данных не указано.");

        // Example: provider SqlServer with catalog MyDb gives SqlServer_mydb. Only the catalog is
        // lowercased, so the provider's case still tells ids apart.
        string processId = location.Provider + "_" + builder.InitialCatalog.ToLower();

        lock (_LockObject)
        {
            if (_RestoreTasks.TryGetValue(processId, out var rTask) && GetTaskState(rTask) == ProcessState.InProgress)
                throw new InvalidOperationException("Запущен процесс восстановления хранилища.");

            if (_BackupTasks.TryGetValue(processId, out var bTask))
            {
                ProcessState bState = GetTaskState(bTask);
                if (bState == ProcessState.InProgress)
                    throw new InvalidOperationException("Процесс резервного копирования данных уже запущен.");
                // A finished entry (succeeded, faulted or canceled) is removed so the new task can
                // take the same key, since Add throws on a duplicate key.
                _BackupTasks.Remove(processId, out _);
            }

            // The name is provider, catalog and the UTC start time as year.month.day
            // hour-minute-second, separated by spaces. GetArchives later lists it without the
            // extension.
            var fileName = $"{location.Provider} {builder.InitialCatalog} {DateTime.UtcNow:yyyy.MM.dd HH-mm-ss}";

            if (!Directory.Exists(_ArchivesDirectory))
                Directory.CreateDirectory(_ArchivesDirectory);

            var filePath = Path.Combine(_ArchivesDirectory, fileName + ".dtzip");

            // Task.Run only schedules the export. The lock is held just long enough to register
            // the task, and the caller gets the id back at once.
            var task = Task.Run(() =>
            {
                _Logger.LogInformation("Запущен процесс создания резервной копии {ProcessId}", processId);
                RepositoriesManager.ExportRepository(location, new("file", filePath));
            });

            // The continuation only logs the outcome and is not stored, so the status seen through
            // GetTaskState is that of the export task.
            task.ContinueWith(task =>
            {
                if (task.IsFaulted)
                    _Logger.LogError(task.Exception, "Не удалось создать резервную копию {ProcessId}", processId);
                else
                    _Logger.LogInformation("Успешно завершён процесс создания резервной копии {ProcessId}", processId);
            });

            _BackupTasks.Add(processId, task);
        }

        return processId;
    }

    public RepositoryProcessDto GetBackupDescription(string processId)
    {
        lock (_LockObject)
        {
            // An id with no recorded task, such as one never started in this process, reports
            // Ready rather than an error.
            if (!_BackupTasks.TryGetValue(processId, out var task))
                return new()
                {
                    State = ProcessState.Ready,
                };

            var state = GetTaskState(task);
            return new()
            {
                State = state,
                Message = state == ProcessState.Faulted ? task.Exception!.GetMessage() : null,
            };
        }
    }

    public string StartRestore(RepositoryLocation location, string archiveName)
    {
        var builder = DbConnectionStringBuilder.Parse(location);

        if (string.IsNullOrEmpty(builder?.InitialCatalog))
            throw new InvalidOperationException("Наименование базы данных не указано.");

        // Rejects any name with a directory part, such as sub/x, whose file name is x. The archive
        // can therefore only come from the two archive folders.
        if (Path.GetFileName(archiveName) != archiveName)
            throw new InvalidOperationException("Архив не существует.");

        // The product data folder is tried first. The relative folder is used only when no file of
        // that name exists there.
        var filePath = Path.Combine(_ArchivesDirectory, archiveName + ".dtzip");

        if (!File.Exists(filePath))
            filePath = Path.Combine(_BaseArchivesDirectory, archiveName + ".dtzip");

        if (!File.Exists(filePath))
            throw new InvalidOperationException("Архив не существует.");

        string processId = location.Provider + "_" + builder.InitialCatalog.ToLower();

        lock (_LockObject)
        {
            if (_BackupTasks.TryGetValue(processId, out var bTask) && GetTaskState(bTask) == ProcessState.InProgress)
                throw new InvalidOperationException("Запущен процесс резервного копирования хранилища.");

            if (_RestoreTasks.TryGetValue(processId, out var rTask))
            {
                var state = GetTaskState(rTask);
                if (state == ProcessState.InProgress)
                    throw new InvalidOperationException("Процесс восстановления хранилища уже запущен.");
                _RestoreTasks.Remove(processId, out _);
            }

            var task = Task.Run(() =>
            {
                _Logger.LogInformation("Запущен процесс восстановления из резервной копии {0}", processId);
                RepositoriesManager.ImportRepository(location, new("file", filePath));
            });

            task.ContinueWith(task =>
            {
                if (task.IsFaulted)
                    _Logger.LogError(task.Exception, "Не удалось восстановить из резервной копии {ProcessId}", processId);
                else
                    _Logger.LogInformation("Успешно завершён процесс восстановления из резервной копии {ProcessId}", processId);
            });

            _RestoreTasks.Add(processId, task);
        }

        return processId;
    }

    public RepositoryProcessDto GetRestoreDescription(string processId)
    {
        lock (_LockObject)
        {
            if (!_RestoreTasks.TryGetValue(processId, out var task))
                return new()
                {
                    State = ProcessState.Ready,
                };

            var state = GetTaskState(task);
            return new()
            {
                State = state,
                Message = state == ProcessState.Faulted ? task.Exception!.GetMessage() : null,
            };
        }
    }

    public List<string> GetArchives()
    {
        List<string> items = [];
        // Entries from the relative folder come first. A name present in both folders is listed
        // twice, and StartRestore resolves it to the product data copy.
        if (Directory.Exists(_BaseArchivesDirectory))
            items.AddRange(Directory.GetFiles(_BaseArchivesDirectory, "*.dtzip").Select(Path.GetFileNameWithoutExtension).Where(item => !string.IsNullOrEmpty(item)).Cast<string>());
        if (Directory.Exists(_ArchivesDirectory))
            items.AddRange(Directory.GetFiles(_ArchivesDirectory, "*.dtzip").Select(Path.GetFileNameWithoutExtension).Where(item => !string.IsNullOrEmpty(item)).Cast<string>());
        return items;
    }

    private ProcessState GetTaskState(Task task)
    {
        // Every unfinished status counts as InProgress, which is what the start methods test
        // before refusing a second run. The three final statuses map one to one.
        switch (task.Status)
        {
            case TaskStatus.Created or TaskStatus.WaitingForActivation or TaskStatus.WaitingToRun:
                return ProcessState.InProgress;
            case TaskStatus.Running or TaskStatus.WaitingForChildrenToComplete:
                return ProcessState.InProgress;
            case TaskStatus.RanToCompletion:
                return ProcessState.Succeed;
            case TaskStatus.Canceled:
                return ProcessState.Canceled;
            case TaskStatus.Faulted:
                return ProcessState.Faulted;
            default:
                return ProcessState.Ready;
        }
    }
}
