/*
 * Serves file and view content of a file archive as binary downloads, with optional single
 * byte-range requests. Both routes call DownloadObjectAsync, which checks that the archive is
 * registered and validates any Range header before touching storage. It then confirms the object
 * exists and hands the opened content stream to an octet-stream file result. Range slicing itself
 * is left to that result, since range processing is enabled on it.
 */
using Welletec.Plm.FileArchiveService.Errors;
using Welletec.Plm.FileArchiveService.Models;
using Welletec.Plm.FileArchiveService.Services;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Linq;
using System.Threading;

namespace Welletec.Plm.FileArchiveService.Controllers
{
    /// <summary>
    /// Контроллер загрузки объектов из ФХ
    /// </summary>
    [ApiController]
    [Route("{faUid}")]
    public class DownloadsController : ControllerBase
    {
        private readonly IFileArchiveListService _fileArchiveList;
        private readonly IFileArchiveStorageService _fileArchive;

        public DownloadsController(IFileArchiveListService fileArchiveList, IFileArchiveStorageService fileArchive)
        {
            _fileArchiveList = fileArchiveList;
            _fileArchive = fileArchive;
        }

        /// <summary>
        /// Загрузить файл
        /// </summary>
        /// <param name="faUid">UID ФХ, в котором хранится файл</param>
        /// <param name="fileUid">UID файла</param>
        /// <returns></returns>
        [HttpGet("files/{fileUid}")]
        public IActionResult DownloadFile([FromRoute] Guid faUid, [FromRoute] Guid fileUid, CancellationToken cancellation)
        {
            return DownloadObjectAsync(faUid, fileUid, ObjectType.File, cancellation);
        }

        /// <summary>
        /// Загрузить визуализацию
        /// </summary>
        /// <param name="faUid">UID ФХ, в котором хранится визуализация</param>
        /// <param name="viewUid">UID визуализации</param>
        /// <returns></returns>
        [HttpGet("views/{viewUid}")]
        public IActionResult DownloadView([FromRoute] Guid faUid, [FromRoute] Guid viewUid, CancellationToken cancellation)
        {
            return DownloadObjectAsync(faUid, viewUid, ObjectType.View, cancellation);
        }

        public IActionResult DownloadObjectAsync(Guid faUid, Guid objectId, ObjectType type, CancellationToken cancellation)
        {
            if (!_fileArchiveList.ArchiveExists(faUid))
            {
                throw Error.ThrowFileArchiveNotExists(faUid);
            }

            // The Range header is optional; when present, only one fully bounded byte range such
            // as "bytes=0-499" is accepted.
            var headers = Request.GetTypedHeaders();

            var range = headers.Range;

            if (range is not null)
            {
                if (headers.Range.Unit != "bytes")
                {
                    throw Error.ThrowInvalidRequestParameters();
                }

                if (headers.Range.Ranges.Count != 1)
                {
                    throw Error.ThrowInvalidRequestParameters();
                }

                var requestedRangeItem = range.Ranges.Single();

                // Open-ended forms such as "bytes=500-" and suffix forms such as "bytes=-500" lack
                // From or To and are rejected as invalid parameters.
                if (!requestedRangeItem.From.HasValue || !requestedRangeItem.To.HasValue)
                {
                    throw Error.ThrowInvalidRequestParameters();
                }
            }

            var fileArchiveProperties = _fileArchiveList.GetArchiveProperties(faUid);

            // A missing object yields 404 here, so the content stream is opened only for objects
            // the storage service reports as present.
            if (!_fileArchive.ObjectExists(fileArchiveProperties, objectId, type))
            {
                return NotFound();
            }

            // The third argument enables range processing, so the framework serves the requested
            // slice as 206 Partial Content; the file result disposes the stream once the response
            // is written.
            return File(_fileArchive.OpenObjectContentStream(fileArchiveProperties, objectId, type), "application/octet-stream", true);
        }
    }
}
