/*
 * Runs backups of a file archive in the background, each producing one zip, and tracks every
 * running backup in an in-memory dictionary keyed by a new backup id. StartBackup checks that the
 * archive exists, builds the destination path and the manifest, maps file ids to their content and
 * metadata paths, and creates an unstarted task with a completion continuation. It then registers
 * the BackupInfo and only afterwards starts the task. While the compressor runs, its progress
 * reports flow into UpdateProgress, which accumulates progress and errors under a lock on the
 * BackupInfo. The continuation then notifies and removes the entry, so status can be read only
 * while a backup is registered.
 */
using System.Collections.Concurrent;
using Welletec.Plm.FileArchiveService.Configuration;
using Welletec.Plm.FileArchiveService.Exceptions;
using Welletec.Plm.FileArchiveService.Models.Backup;
using Microsoft.Extensions.Options;

namespace Welletec.Plm.FileArchiveService.Services.Backup;

public class FileArchiveBackupService : IFileArchiveBackupService
{
    private readonly DirectoryInfo _archivesRoot;
    private readonly IFileArchiveListService _fileArchiveList;
    private readonly ICompressorFactory _compressorFactory;
    private readonly INotificationService _notificationService;

    /// <summary>
    /// Shared by StartBackup, the compressor thread's progress callbacks, the completion
    /// continuation and GetBackupStatus; an entry lives from registration until DeleteTask removes
    /// it.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, BackupInfo> _backups = new();

    public FileArchiveBackupService(IOptions<ApplicationConfiguration> configuration,
        IFileArchiveListService fileArchiveList,
        ICompressorFactory compressorFactory,
        INotificationService notificationService)
    {
        // Root folder under which each archive is a subfolder named by the archive's Name
        // property.
        _archivesRoot = new DirectoryInfo(configuration.Value.VarPath);
        _fileArchiveList = fileArchiveList;
        _compressorFactory = compressorFactory;
        _notificationService = notificationService;
    }

    public Guid StartBackup(Guid faUid,
        IDictionary<Guid, FileData> filesInfo,
        string backupName)
    {
        // An unknown archive id fails here, before any folder or task is created.
        if (!_fileArchiveList.ArchiveExists(faUid))
        {
            throw new ArchiveNotFoundException(faUid);
        }

        // инициализируем основные атрибуты резервного архива
        var now = DateTime.UtcNow;
        var backupId = Guid.NewGuid();
        var archiveProperties = _fileArchiveList.GetArchiveProperties(faUid);
        var archivePath = Path.Combine(_archivesRoot.FullName,
            archiveProperties.Name);
        // Null or empty gives no prefix; otherwise the trimmed name plus a hyphen, so " nightly "
        // becomes "nightly-" and a whitespace-only name becomes just "-".
        var normalizedBackupName = string.IsNullOrEmpty(backupName) ? "" : backupName.Trim() + "-";
        // Backups are grouped by UTC start time to the minute, giving
        // <archive>/backups/<yyyy-MM-dd-HH-mm>.
        var backupsPath = Path.GetFullPath(Path.Combine(archivePath,
            "backups",
            $"{now:yyyy-MM-dd-HH-mm}"));
        var backupPath = Path.GetFullPath(Path.Combine(backupsPath,
            $"{normalizedBackupName}{faUid}"));
        // GetFullPath has resolved any ".." segments, so this requires the result to sit strictly
        // inside backupsPath; a name of "../../x" resolves to <archive>/x-<faUid> and is rejected.
        if (!backupPath.StartsWith(Path.TrimEndingDirectorySeparator(backupsPath) + Path.DirectorySeparatorChar,
                StringComparison.Ordinal))
        {
            throw new ArgumentException("Недопустимое имя резервной копии.", nameof(backupName));
        }
        // Creates backupsPath, or a deeper folder when the name contains separators; the zip file
        // itself is created later by the compressor.
        Directory.CreateDirectory(Path.GetDirectoryName(backupPath)!);

        // создаем манифест, который добавим в каждую резервную копию
        // манифест содержит дополнительную информацию, которая не хранится в файле
        // оригинального архива. По манифесту можно восстановить исходное дерево файлов
        // даже если в резервной копии оказались файлы из разных версий
        var manifest = new BackupManifest
        {
            ArchiveId = faUid,
            BackupName = backupName,
            BackupId = backupId,
            StartedAt = now,
            Files = filesInfo.ToDictionary(p => p.Key, p => p.Value)
        };

        // инициализируем все файлы которые должны попасть в резервную копию
        var filesTable = GetFiles(archivePath, filesInfo);

        // создаем объект компрессора
        var compressor = _compressorFactory.Create();

        // создаем задачу
        var task = CreateBackupTask(backupId, archivePath, backupPath, filesTable, manifest, compressor);

        // Runs after Compress ends, whether it succeeded or threw. It looks up _backups[backupId]
        // with the indexer, which depends on the registration below having happened before the
        // task is started.
        task.ContinueWith(compressionTask =>
        {
            NotifyCompletion(_backups[backupId]);
            DeleteTask(backupId);
        });

        var backupTask = new BackupTask(backupId, task);

        // Must precede Start: earlier progress reports would be dropped by UpdateProgress's
        // lookup, and the continuation's indexer would throw on a missing key.
        _backups[backupId] = new BackupInfo
        {
            ArchiveId = faUid,
            BackupName = backupName,
            Task = backupTask,
            StartedAt = now,
        };

        // Started last, so the continuation and the dictionary entry both exist before the
        // compressor can report anything.
        task.Start();

        return backupId;
    }

    /// <summary>
    /// Returns false with a null snapshot for an unknown id, which includes backups that have
    /// already finished and been removed by the continuation.
    /// </summary>
    public bool GetBackupStatus(Guid backupId, out BackupStatusSnapshot? snapshot)
    {
        snapshot = null;
        if (_backups.TryGetValue(backupId, out var backupInfo))
        {
            snapshot = new BackupStatusSnapshot(backupInfo.Task.GetStatus(), backupInfo.Progress);
            return true;
        }

        return false;
    }

    private Task CreateBackupTask(Guid backupId,
        string sourcePath,
        string destinationPath,
        Dictionary<Guid, FileSet> files,
        BackupManifest manifest,
        ICompressor compressor)
    {
        // Reports are handled on the compressor's thread, one after another, so every update is
        // recorded before the completion continuation notifies.
        var progress = new SynchronousProgress<BackupProgressUpdate>(backupProcessUpdate =>
            UpdateProgress(backupId, backupProcessUpdate));

        // Created cold: nothing runs until StartBackup calls Start, and an exception escaping
        // Compress faults this task.
        return new Task(() => compressor.Compress(sourcePath, destinationPath, files, manifest, progress));
    }

    /// <summary>
    /// Builds, for each file id, the expected content.bin and metadata.json locations without
    /// checking that they exist. For example, a File with id X maps to
    /// &lt;archive&gt;/files/X/content.bin, and any other type maps to &lt;archive&gt;/views/X/;
    /// missing files surface later as per-file errors in the compressor.
    /// </summary>
    private static Dictionary<Guid, FileSet> GetFiles(string sourcePath,
        IDictionary<Guid, FileData> filesInfo)
    {
        Dictionary<Guid, FileSet> files = new();
        var filesPath = Path.Combine(sourcePath, "files");
        var viewsPath = Path.Combine(sourcePath, "views");
        foreach (var (fileUid, fileData) in filesInfo)
        {
            var storePath = fileData.Type == Models.ObjectType.File ? filesPath : viewsPath;

            files.Add(fileUid, new FileSet
            {
                Content = new FileInfo(Path.Combine(storePath, $"{fileUid}", $"{"content.bin"}")),
                Metadata = new FileInfo(Path.Combine(storePath, $"{fileUid}", $"{"metadata.json"}"))
            });
        }

        return files;
    }

    private void UpdateProgress(Guid backupId, BackupProgressUpdate update)
    {
        // Reports for an id that is not registered are ignored.
        if (!_backups.TryGetValue(backupId, out var backupInfo))
        {
            return;
        }

        // Same lock NotifyCompletion takes, so errors and progress cannot change while the
        // completion message is being assembled.
        lock (backupInfo)
        {
            if (update.Exception is { })
            {
                // Errors tied to one file are kept per file id; errors with no file id go to the
                // general list.
                if (update.FileId is { })
                {
                    backupInfo.FileExceptions.Add(update.FileId.Value, update.Exception);
                }
                else
                {
                    backupInfo.Exceptions.Add(update.Exception);
                }
            }

            // The compressor sends 1/count per file, so with 4 files each report adds 0.25.
            backupInfo.Progress += update.Delta;
        }
    }

    /// <summary>
    /// Chooses the result: Failed when the task status is Failed, carrying the task exception and
    /// any file errors. Otherwise it is Completed, with file errors attached only when at least one
    /// was recorded.
    /// </summary>
    private void NotifyCompletion(BackupInfo backupInfo)
    {
        var message = new BackupMessage
        {
            ArchiveId = backupInfo.ArchiveId,
            BackupName = backupInfo.BackupName,
            BackupId = backupInfo.Task.Id,
            StartedAt = backupInfo.StartedAt,
            FinishedAt = DateTime.UtcNow,
        };
        lock (backupInfo)
        {
            var backupStatus = backupInfo.Task.GetStatus();
            if (backupStatus is BackupStatus.Failed)
            {
                message.BackupResult = BackupResult.Failed;
                message.Exception = backupInfo.Task.GetException();
                message.FileExceptions = backupInfo.FileExceptions;
            }
            else if (backupInfo.FileExceptions.Any())
            {
                message.BackupResult = BackupResult.Completed;
                message.FileExceptions = backupInfo.FileExceptions;
            }
            else
            {
                message.BackupResult = BackupResult.Completed;
            }

            // Notify is called while still holding the lock on backupInfo.
            _notificationService.Notify(message);
        }
    }

    private sealed class SynchronousProgress<T>(Action<T> handler) : IProgress<T>
    {
        /// <summary>
        /// Calls the handler inline on the reporting thread instead of posting it elsewhere.
        /// </summary>
        public void Report(T value) => handler(value);
    }

    private void DeleteTask(Guid backupId)
    {
        // Refuses to drop a backup that still reports InProgress; the exception then escapes into the
        // continuation and the entry stays.
        if (_backups.TryGetValue(backupId, out var backupInfo) && backupInfo.Task.GetStatus() == BackupStatus.InProgress)
        {
            throw new CouldNotDeleteBackupTaskException(backupId);
        }

        // A missing id is not an error here; TryRemove just returns false.
        _backups.TryRemove(backupId, out var _);
    }
}
