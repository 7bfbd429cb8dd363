/*
 * Single-method sink that receives backup messages.
 */
using Welletec.Plm.FileArchiveService.Models.Backup;

namespace Welletec.Plm.FileArchiveService.Services.Backup
{
    public interface INotificationService
    {
        void Notify(BackupMessage message);
    }
}
