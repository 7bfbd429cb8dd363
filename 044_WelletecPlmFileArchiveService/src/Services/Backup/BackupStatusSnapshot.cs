namespace Welletec.Plm.FileArchiveService.Services.Backup;

using Welletec.Plm.FileArchiveService.Models.Backup;

/// <summary>
///     Снимок состояния копирования/восстановления архива
/// </summary>
/// <param name="BackupStatus"> <see cref="BackupStatus" /> </param>
/// <param name="Progress"> Прогресс выполнения всего процесса в диапазоне 0 - 1 </param>
public record BackupStatusSnapshot(
    BackupStatus BackupStatus,
    double Progress);
