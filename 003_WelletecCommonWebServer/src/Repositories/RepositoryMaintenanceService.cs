/*
 * Runs repository backups and restores as background tasks and reports their progress by a process
 * id. StartBackup and StartRestore derive the id from the provider and the lower-cased database
 * name. Each refuses to start while a backup or restore for the same id is still running, then
 * launches the export or import with Task.Run and stores the task. GetExportDescription and
 * GetRestoreDescription later map that stored task's status to a ProcessState. All task
 * bookkeeping sits behind one lock, and archives live as .dtzip files under archives/repository,
 * relative to the current directory.
 */
using Welletec.Common.Web.DataModels;
using Welletec.Data;
using Welletec.Extensions;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Welletec.Common.Web.Server.Repositories;

internal class RepositoryMaintenanceService
{
    private readonly ILogger<RepositoryMaintenanceService> _Logger;
    /// <summary>
    /// Guards both task dictionaries; every read and write of them in this class happens inside a
    /// lock on this object, since Dictionary is not thread-safe.
    /// </summary>
    private readonly object _LockObject = new object();
    /// <summary>
    /// Backup tasks by process id. An entry stays after its task ends, so its outcome can still be
    /// queried, until a new backup for the same id replaces it.
    /// </summary>
    private readonly Dictionary<string, Task> _BackupTasks = new();
    /// <summary>
    /// Restore tasks by process id, kept and replaced the same way as the backup entries.
    /// </summary>
    private readonly Dictionary<string, Task> _RestoreTasks =
        new();

    public RepositoryMaintenanceService(ILogger<RepositoryMaintenanceService> logger)
    {
        _Logger = logger;
    }

    public string StartBackup(RepositoryLocation location)
    {
        var dbConnection = DbConnectionStringBuilder.Parse(location);
        // A null parse result and an empty InitialCatalog both end here, because the
        // null-conditional yields null for the former.
        if (string.IsNullOrEmpty(dbConnection?.InitialCatalog))
        {
            throw new InvalidOperationException("Наименование базы данных не указано.");
        }

        // Provider is kept as is and only the catalog is lower-cased, so provider P with catalog
        // Sales or SALES both give P_sales and share one slot.
        var processId = $"{location.Provider}_{dbConnection.InitialCatalog.ToLower()}";

        lock (_LockObject)
        {
            // A backup and a restore with the same id exclude each other; StartRestore makes the
            // mirror check against _BackupTasks under the same lock.
            if (_RestoreTasks.TryGetValue(processId, out var restore) &&
                GetTaskState(restore) == ProcessState.Running)
            {
                throw new InvalidOperationException("Запущен процесс восстановления хранилища.");
            }

            if (_BackupTasks.TryGetValue(processId, out var task))
            {
                var state = GetTaskState(task);

                if (state == ProcessState.Running)
                {
                    throw new InvalidOperationException("Процесс резервного копирования данных уже запущен.");
                }

                // A finished, failed or canceled earlier backup is dropped here, so the Add below
                // does not throw on a duplicate key.
                _BackupTasks.Remove(processId, out var _);
            }

            // The time part uses hyphens, so the file name holds no colons.
            var name = $"{location.Provider} {dbConnection.InitialCatalog} {DateTime.UtcNow:yyyy.MM.dd HH-mm-ss}";
            var path = Path.Combine("archives", "repository");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            path = Path.Combine(path, name + ".dtzip");
            // The export runs on the thread pool and the method returns without waiting; path is
            // captured, so the archive lands at the name built above.
            var backupTask = Task.Run(() =>
            {
                _Logger.LogInformation("Запущен процесс создания резервной копии {ProcessId}",
                    processId);
                RepositoriesManager.ExportRepository(location, new RepositoryLocation("file", path), null);
            });

            // The continuation only logs the outcome; the stored task is backupTask itself, so
            // status queries see the export's own status, not the continuation's.
            backupTask.ContinueWith((task) =>
            {
                if (task.IsFaulted)
                {
                    _Logger.LogError(task.Exception,
                        "Не удалось создать резервную копию {ProcessId}",
                        processId);
                }
                else
                {
                    _Logger.LogInformation("Успешно завершён процесс создания резервной копии {ProcessId}",
                        processId);
                }
            });

            _BackupTasks.Add(processId, backupTask);
        }

        return processId;
    }

    public RepositoryProcessDto GetExportDescription(string processId)
    {
        lock (_LockObject)
        {
            if (!_BackupTasks.TryGetValue(processId, out var task))
            {
                return new RepositoryProcessDto { State = ProcessState.Missing };
            }

            var state = GetTaskState(task);
            return new RepositoryProcessDto
            {
                State = state,
                Message = state == ProcessState.Failure ? task.Exception.GetMessage() : null
            };
        }
    }

    public string StartRestore(RepositoryLocation location, string archiveName)
    {
        var dbConnection = DbConnectionStringBuilder.Parse(location);
        if (string.IsNullOrEmpty(dbConnection?.InitialCatalog))
        {
            throw new InvalidOperationException("Наименование базы данных не указано.");
        }

        var path = Path.Combine("archives", "repository");
        if (!Directory.Exists(path))
        {
            throw new InvalidOperationException("Хранилище архивов не существует.");
        }
        var basePath = Path.GetFullPath(path);
        path = Path.Combine(path, archiveName + ".dtzip");
        // Rejects any archiveName whose resolved full path falls outside the archive directory,
        // such as one with '..' segments; the separator appended to basePath also stops a sibling
        // folder whose name merely starts with 'repository' from passing.
        if (!Path.GetFullPath(path).StartsWith(basePath + Path.DirectorySeparatorChar, StringComparison.Ordinal))
        {
            throw new InvalidOperationException("Архив не существует.");
        }

        var processId = $"{location.Provider}_{dbConnection.InitialCatalog.ToLower()}";

        if (!File.Exists(path))
        {
            throw new InvalidOperationException("Архив не существует.");
        }

        lock (_LockObject)
        {
            if (_BackupTasks.TryGetValue(processId, out var backup) &&
                GetTaskState(backup) == ProcessState.Running)
            {
                throw new InvalidOperationException("Запущен процесс резервного копирования хранилища.");
            }

            if (_RestoreTasks.TryGetValue(processId, out var task))
            {
                var state = GetTaskState(task);
                if (state == ProcessState.Running)
                {
                    throw new InvalidOperationException("Процесс восстановления хранилища уже запущен.");
                }

                _RestoreTasks.Remove(processId, out var _);
            }

            var restoreTask = Task.Run(() =>
            {
                _Logger.LogInformation("Запущен процесс восстановления из резервной копии {0}",
                    processId);
                RepositoriesManager.ImportRepository(location, new RepositoryLocation("file", path), null);
            });

            restoreTask.ContinueWith((task) =>
            {
                if (task.IsFaulted)
                {
                    _Logger.LogError(task.Exception,
                        "Не удалось восстановить из резервной копии {ProcessId}",
                        processId);
                }
                else
                {
                    _Logger.LogInformation("Успешно завершён процесс восстановления из резервной копии {ProcessId}",
                        processId);
                }
            });

            _RestoreTasks.Add(processId, restoreTask);
        }

        return processId;
    }

    public RepositoryProcessDto GetRestoreDescription(string processId)
    {
        lock (_LockObject)
        {
            if (!_RestoreTasks.TryGetValue(processId, out var task))
            {
                return new RepositoryProcessDto { State = ProcessState.Missing };
            }

            var state = GetTaskState(task);
            return new RepositoryProcessDto
            {
                State = state,
                Message = state == ProcessState.Failure ? task.Exception.GetMessage() : null
            };
        }
    }

    /// <summary>
    /// Returns archive names without the .dtzip extension, the form StartRestore expects for
    /// archiveName; a missing directory gives an empty list.
    /// </summary>
    public List<string> GetArchives()
    {
        var path = Path.Combine("archives", "repository");
        return Directory.Exists(path)
            ? Directory.GetFiles(path, "*.dtzip")
                .Select(Path.GetFileNameWithoutExtension)
                .Where(item => !string.IsNullOrEmpty(item))
                .Cast<string>()
                .ToList()
            : new List<string>();
    }

    private ProcessState GetTaskState(Task task)
    {
        switch (task.Status)
        {
            // Queued states count as running too, so a task scheduled but not yet started still
            // blocks a second start for its id.
            case TaskStatus.Created:
            case TaskStatus.WaitingForActivation:
            case TaskStatus.WaitingToRun:
                return ProcessState.Running;
            case TaskStatus.Running:
            case TaskStatus.WaitingForChildrenToComplete:
                return ProcessState.Running;
            case TaskStatus.RanToCompletion:
                return ProcessState.Success;
            case TaskStatus.Canceled:
                return ProcessState.Canceled;
            case TaskStatus.Faulted:
                return ProcessState.Failure;
            default:
                return ProcessState.Missing;
        }
    }
}
