/*
 * Handles HTTP DELETE for files and views stored in a file archive. Both routes go through
 * DeleteObject, which first asks the archive list whether the archive UID is known. It then looks
 * up the archive's properties and passes them, with the object id and type, to the storage
 * service. An unknown archive becomes a thrown API error, a missing object a 404, and a successful
 * removal a 204 with no body.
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
    /// Контроллер удаления объектов из хранилища
    /// </summary>
    [ApiController]
    [Route("{faUid}")]
    public class DeleteController : ControllerBase
    {
        /// <summary>
        /// Registry of known archives; it answers existence checks and supplies the properties the
        /// storage service needs to locate an archive.
        /// </summary>
        private readonly IFileArchiveListService _fileArchiveList;
        private readonly IFileArchiveStorageService _fileArchive;

        public DeleteController(IFileArchiveListService fileArchiveList, IFileArchiveStorageService fileArchive)
        {
            _fileArchiveList = fileArchiveList;
            _fileArchive = fileArchive;
        }

        /// <summary>
        /// Удаление файла
        /// </summary>
        /// <param name="faUid">UID ФХ, в котором хранится удаляемый объект</param>
        /// <param name="fileUid">UID удаляемого объекта</param>
        /// <returns></returns>
        [HttpDelete("files/{fileUid}")]
        public IActionResult DeleteFile([FromRoute] Guid faUid, [FromRoute] Guid fileUid)
        {
            return DeleteObject(faUid, fileUid, ObjectType.File);
        }

        /// <summary>
        /// Удаление визуализации
        /// </summary>
        /// <param name="faUid">UID ФХ, в котором хранится удаляемый объект</param>
        /// <param name="viewUid">Content GUID удаляемого объекта</param>
        /// <returns></returns>
        [HttpDelete("views/{viewUid}")]
        public IActionResult DeleteView([FromRoute] Guid faUid, [FromRoute] Guid viewUid)
        {
            return DeleteObject(faUid, viewUid, ObjectType.View);
        }

        /// <summary>
        /// Shared by both routes; type selects whether objectId is looked up among files or views.
        /// The storage call's boolean result picks the status: false gives 404 Not Found, true
        /// gives 204 No Content.
        /// </summary>
        public IActionResult DeleteObject(Guid faUid, Guid objectId, ObjectType type)
        {
            if (!_fileArchiveList.ArchiveExists(faUid))
            {
                throw Error.ThrowFileArchiveNotExists(faUid);
            }

            var fileArchiveProperties = _fileArchiveList.GetArchiveProperties(faUid);

            if (!_fileArchive.DeleteObject(fileArchiveProperties, objectId, type))
            {
                return NotFound();
            }

            return NoContent();
        }
    }
}
