/*
 * Creates and removes whole file archives by coordinating two services. The archive list records
 * which archive UIDs exist and their properties, and the storage service builds or deletes the
 * archive itself. Creation writes storage first and registers the archive afterwards. Deletion
 * reads the properties, unregisters the archive, and only then deletes storage.
 */
using Welletec.Plm.FileArchiveService.Errors;
using Welletec.Plm.FileArchiveService.Models;
using Welletec.Plm.FileArchiveService.Services;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;

namespace Welletec.Plm.FileArchiveService.Controllers
{
    /// <summary>
    /// Контроллер управления файловыми хранилищами
    /// </summary>
    [ApiController]
    [Route("filearchives")]
    public class FileArchivesController : ControllerBase
    {
        private readonly IFileArchiveListService _fileArchiveList;
        private readonly IFileArchiveStorageService _fileArchive;

        public FileArchivesController(IFileArchiveListService fileArchiveList, IFileArchiveStorageService fileArchiveManager)
        {
            _fileArchiveList = fileArchiveList;
            _fileArchive = fileArchiveManager;
        }

        /// <summary>
        /// Создать новое файловое хранилище
        /// </summary>
        /// <param name="faUid">UID ФХ</param>
        /// <param name="properties">Свойства ФХ</param>
        /// <returns></returns>
        [HttpPost("{faUid}")]
        public IActionResult CreateFileArchive([FromRoute] Guid faUid, [FromBody] FileArchiveCreationRequest properties)
        {
            if (_fileArchiveList.ArchiveExists(faUid))
            {
                throw Error.ThrowFileArchiveAlreadyExist(faUid);
            }

            // Storage is created before registration, so if CreateArchive throws, the UID is never
            // listed and the duplicate check above will not block a retry.
            _fileArchive.CreateArchive(faUid, properties);

            _fileArchiveList.AddArchive(faUid, properties);

            return Ok();
        }

        /// <summary>
        /// Удалить файловое хранилище
        /// </summary>
        /// <param name="faUid">UID ФХ</param>
        /// <returns></returns>
        [HttpDelete("{faUid}")]
        public IActionResult DeleteFileArchive([FromRoute] Guid faUid)
        {
            if (!_fileArchiveList.ArchiveExists(faUid))
            {
                throw Error.ThrowFileArchiveNotExists(faUid);
            }

            // Properties must be read before DeleteArchive removes the list entry, because the
            // storage deletion below still needs them.
            var fileArchiveProperties = _fileArchiveList.GetArchiveProperties(faUid);

            _fileArchiveList.DeleteArchive(faUid);

            // The archive is already unlisted at this point, so after a failed storage deletion
            // the error is raised while the UID no longer counts as existing.
            if (!_fileArchive.DeleteArchive(fileArchiveProperties))
            {
                throw Error.ThrowCouldNotDeleteFileArchive(faUid);
            }

            return Ok();
        }
    }
}
