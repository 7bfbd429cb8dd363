/*
 * Exposes HTTP endpoints that start a backup job for one file archive and report that job's
 * progress. POST backup/{faUid} turns the request's file list into a dictionary keyed by file id
 * and hands it to the backup service. It then answers 201 with a location that points at the
 * status endpoint. GET backup/{backupId}/check asks the same service for a snapshot of the job.
 * Service exceptions about a missing archive or an undeletable task are rethrown as API exceptions
 * built by Error.
 */
using Welletec.Plm.FileArchiveService.Exceptions;
using Welletec.Plm.FileArchiveService.Errors;
using Welletec.Plm.FileArchiveService.Models;
using Welletec.Plm.FileArchiveService.Models.Backup;
using Welletec.Plm.FileArchiveService.Services.Backup;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Linq;

namespace Welletec.Plm.FileArchiveService.Controllers
{
    /// <summary>
    /// Резервное копирование файлового архива
    /// </summary>
    [ApiController]
    [Route("backup")]
    public class BackupController : ControllerBase
    {
        private readonly IFileArchiveBackupService _backupService;

        public BackupController(IFileArchiveBackupService backupService)
        {
            _backupService = backupService;
        }

        /// <summary>
        /// Создание задания на резервное копирование
        /// </summary>
        [HttpPost("{faUid}")]
        public IActionResult Backup([FromRoute] Guid faUid, [FromBody] FileArchiveBackupRequest request)
        {
            var backupId = Guid.Empty;
            try
            {
                // ToDictionary throws ArgumentException if two files share an Id, so each file id
                // in the request must be unique.
                var filesData = request.Files.ToDictionary(v => v.Id, v => new FileData(v));
                backupId = _backupService.StartBackup(
                                    faUid: faUid,
                                    files: filesData,
                                    backupName: request.BackupName);
            }
            catch (ArchiveNotFoundException)
            {
                // The Error helpers always throw, so neither catch block falls through to the
                // return below with an empty backup id.
                Error.ThrowFileArchiveNotExists(archiveId: faUid);
            }
            catch (CouldNotDeleteBackupTaskException exception)
            {
                Error.ThrowCouldNotDeleteBackupTask(exception.BackupTaskId);
            }

            // The anonymous object's BackupId property binds to CheckStatus's backupId route
            // parameter, and that builds the Location header of the 201 response.
            return CreatedAtAction(nameof(CheckStatus), new { BackupId = backupId }, backupId);
        }

        /// <summary>
        /// Проверка состояния процесса создания резервной копии
        /// </summary>
        [HttpGet("{backupId}/check")]
        public IActionResult CheckStatus([FromRoute] Guid backupId)
        {
            var isExist = _backupService.GetBackupStatus(backupId, out var snapshot);

            // False from the service means there is no snapshot, so this 404 text covers both a
            // finished job and one that never started.
            return isExist
                ? Ok(new BackupStatusUpdate(snapshot.BackupStatus, snapshot.Progress))
                : NotFound("Процесс создания резервной копии завершен либо не был запущен.");
        }
    }
}
