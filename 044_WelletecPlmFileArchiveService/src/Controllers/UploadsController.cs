using Welletec.Plm.FileArchiveService.Errors;
using Welletec.Plm.FileArchiveService.Models;
using Welletec.Plm.FileArchiveService.Models.Files;
using Welletec.Plm.FileArchiveService.Services;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Http.Headers;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Microsoft.Net.Http.Headers;
using System;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Plm.FileArchiveService.Controllers
{
    /// <summary>
    /// Контроллер управления загрузкой файлов на сервер
    /// </summary>
    [ApiController]
    [Route("{faUid}")]
    public class UploadsController : ControllerBase
    {
        private readonly IFileArchiveListService _fileArchiveList;
        private readonly IFileArchiveUploadService _fileArchiveUploads;
        /// <summary>
        /// Used only for metadata writes; upload state and content saving go through the upload
        /// service.
        /// </summary>
        private readonly IFileArchiveStorageService _fileArchiveStorageService;
        private readonly ILogger<UploadsController> _logger;

        public UploadsController(IFileArchiveListService fileArchiveList,
                                IFileArchiveUploadService fileArchiveUploads,
                                IFileArchiveStorageService fileArchiveStorageService,
                                ILogger<UploadsController> logger)
        {
            _fileArchiveList = fileArchiveList ?? throw new ArgumentNullException(nameof(fileArchiveList));
            _fileArchiveUploads = fileArchiveUploads ?? throw new ArgumentNullException(nameof(fileArchiveUploads));
            _fileArchiveStorageService = fileArchiveStorageService ?? throw new ArgumentNullException(nameof(fileArchiveStorageService));
            _logger = logger;
        }

        /// <summary>
        /// Создать новую ссылку для загрузки объекта
        /// </summary>
        /// <param name="faUid">UID ФХ</param>
        /// <param name="request">Запрос на создание ссылки для загрузки</param>
        /// <returns></returns>
        [HttpPost("uploads")]
        public IActionResult CreateUploadLink([FromRoute] Guid faUid, [FromBody] FileUploadRequest request)
        {
            if (!_fileArchiveList.ArchiveExists(faUid))
            {
                throw Error.ThrowFileArchiveNotExists(faUid);
            }

            var fileArchiveProperties = _fileArchiveList.GetArchiveProperties(faUid);

            // The upload id is a fresh GUID scoped to this archive; UploadUid pairs the two so
            // later requests can rebuild it from the route.
            var uploadUid = new UploadUid(faUid, Guid.NewGuid());

            _fileArchiveUploads.CreateUpload(fileArchiveProperties, uploadUid, request);

            // Answers 201 Created with no body; the Location header carries the absolute URL of
            // the Upload action on this controller, built from faUid and the new upload's
            // InternalId.
            return Created(Url.ActionLink("Upload", null, new { faUid, uploadId = uploadUid.InternalId }), null);
        }

        /// <summary>
        /// Загрузить (или продолжить загрузку) файла на сервер FileArchiveService
        /// </summary>
        /// <param name="faUid">UID ФХ</param>
        /// <param name="uploadId">UID запрошенной ранее ссылки на загрузку объекта</param>
        /// <returns></returns>
        [HttpPut("uploads/{uploadId}")]
        [DisableRequestSizeLimit]
        public async Task<IActionResult> Upload([FromRoute] Guid faUid, [FromRoute] Guid uploadId, CancellationToken cancellation)
        {
            if (!_fileArchiveList.ArchiveExists(faUid))
            {
                throw Error.ThrowFileArchiveNotExists(faUid);
            }

            var uploadUid = new UploadUid(faUid, uploadId);

            var headers = Request.GetTypedHeaders();

            // A missing Content-Length maps to -1 and is rejected, so every PUT must declare its
            // length, even an empty status query.
            var contentLength = headers.ContentLength ?? -1;

            if (contentLength < 0)
            {
                throw Error.ThrowInvalidRequestParameters();
            }

            var contentRange = headers.ContentRange;

            if (contentRange is not null)
            {
                if (!contentRange.HasLength)
                {
                    throw Error.ThrowInvalidRequestParameters();
                }

                if (contentLength == 0 && !contentRange.HasRange)
                {
                    // в этом случае из описания протокола следует, что нужно вернуть статус загрузки
                    return GetUploadStatus(uploadUid, contentLength);
                }

                // Each chunk must run to the end of the object: for "bytes 200-999/1000", To is
                // 999 = 1000 - 1 and passes, while "bytes 0-499/1000" fails. A range-less header
                // with a non-empty body also fails, since a null To never equals Length - 1.
                if (contentRange.To != contentRange.Length - 1)
                {
                    throw Error.ThrowInvalidRequestParameters();
                }
            }

            // Without Content-Range the offset is null and the whole body goes to the upload
            // service as is; otherwise writing resumes at From.
            return await ResumeUploadAsync(uploadUid, Request.Body, contentRange?.From, cancellation);
        }

        /// <summary>
        /// Удаление загружаемого файла
        /// </summary>
        /// <param name="faUid">UID ФХ</param>
        /// <param name="uploadId">UID запрошенной ранее ссылки на загрузку объекта</param>
        /// <returns></returns>
        [HttpDelete("uploads/{uploadId}")]
        public IActionResult DeleteUpload([FromRoute] Guid faUid, [FromRoute] Guid uploadId)
        {
            if (!_fileArchiveList.ArchiveExists(faUid))
            {
                throw Error.ThrowFileArchiveNotExists(faUid);
            }

            var uploadUid = new UploadUid(faUid, uploadId);

            var fileArchiveProperties = _fileArchiveList.GetArchiveProperties(faUid);

            // Answers 200 after the upload service removes the pending upload identified by the
            // archive and upload id.
            _fileArchiveUploads.DeleteUpload(fileArchiveProperties, uploadUid);

            return Ok();
        }

        [HttpPost("files")]
        public async Task<ActionResult<SavedUploadResponse>> SaveFileUpload(
            [FromRoute] Guid faUid,
            [FromQuery][Required] Guid uploadId,
            [FromBody] FileMetadata file,
            CancellationToken cancellation
        )
        {
            // Content is saved first so the metadata can be keyed by the ID that the save returns;
            // if the save throws, no metadata is written.
            var response = await SaveUpload(faUid, uploadId, file.Type, cancellation);

            SaveMetadata(faUid, response.ID, file);

            return Ok(response);
        }

        [HttpPost("views")]
        public async Task<ActionResult<SavedUploadResponse>> SaveViewUpload(
            [FromRoute] Guid faUid,
            [FromQuery][Required] Guid uploadId,
            [FromBody] ViewMetadata view,
            CancellationToken cancellation
        )
        {
            var response = await SaveUpload(faUid, uploadId, view.Type, cancellation);

            SaveMetadata(faUid, response.ID, view);

            return Ok(response);
        }

        /// <summary>
        /// Overwrites metadata for an already stored content GUID; no upload is involved, and this
        /// action does not check that the object exists.
        /// </summary>
        [HttpPut("views/metadata")]
        public IActionResult UpdateMetadata([FromRoute] Guid faUid, [FromQuery][Required] Guid contentGuid, [FromBody] ViewMetadata view, CancellationToken cancellation)
        {
            SaveMetadata(faUid, contentGuid, view);

            return Ok();
        }

        [HttpPut("files/metadata")]
        public IActionResult UpdateMetadata([FromRoute] Guid faUid, [FromQuery][Required] Guid contentGuid, [FromBody] FileMetadata file, CancellationToken cancellation)
        {
            SaveMetadata(faUid, contentGuid, file);

            return Ok();
        }

        private async Task<IActionResult> ResumeUploadAsync(UploadUid uploadUid, Stream source, long? startOffset, CancellationToken cancellation)
        {
            var fileArchiveProperties = _fileArchiveList.GetArchiveProperties(uploadUid.ArchiveId);

            await _fileArchiveUploads.UploadAsync(fileArchiveProperties,uploadUid, source, startOffset, cancellation);

            return Ok();
        }

        private IActionResult GetUploadStatus(UploadUid uploadUid, long totalSize)
        {
            if (!_fileArchiveList.ArchiveExists(uploadUid.ArchiveId))
            {
                throw Error.ThrowFileArchiveNotExists(uploadUid.ArchiveId);
            }

            var fileArchiveProperties = _fileArchiveList.GetArchiveProperties(uploadUid.ArchiveId);

            // status is consulted only when the upload is incomplete, and it may be null, hence
            // the null-conditional test below.
            var complete = _fileArchiveUploads.IsUploadComplete(
                fileArchiveProperties,
                uploadUid, out var status);

            if (complete)
            {
                return Ok();
            }

            if (status?.UploadedFragmentSize > 0)
            {
                // Reports the bytes already held as an inclusive range from zero: with 500 bytes
                // uploaded the header is "bytes=0-499", so the client resumes at offset 500. With
                // nothing uploaded, no Range header is sent.
                Response.Headers.Add(HeaderNames.Range, new RangeHeaderValue(0, status.UploadedFragmentSize - 1) { Unit = "bytes" }.ToString());
            }

            // return 308
            return new StatusCodeResult(308);
        }

        private async Task<SavedUploadResponse> SaveUpload(Guid archiveId, Guid uploadId, ObjectType type, CancellationToken cancellation)
        {
            if (!_fileArchiveList.ArchiveExists(archiveId))
            {
                throw Error.ThrowFileArchiveNotExists(archiveId);
            }

            var uploadUid = new UploadUid(archiveId, uploadId);

            var fileArchiveProperties = _fileArchiveList.GetArchiveProperties(archiveId);

            // Partial uploads are refused, so a client must send every chunk before asking to
            // save.
            var complete = _fileArchiveUploads.IsUploadComplete(fileArchiveProperties, uploadUid, out _);
            if (!complete)
            {
                throw Error.ThrowUploadNotCompleted(uploadUid);
            }

            // The content GUID is generated here rather than by the client and is handed to the
            // save step, which files the upload under it.
            var contentGuid = Guid.NewGuid();

            return await _fileArchiveUploads.SaveUploadAsync(fileArchiveProperties, uploadUid, contentGuid, type, cancellation);
        }

        private bool SaveMetadata(Guid archiveId, Guid contentGuid, IFileMetadata file)
        {
            if (!_fileArchiveList.ArchiveExists(archiveId))
            {
                throw Error.ThrowFileArchiveNotExists(archiveId);
            }

            var fileArchiveProperties = _fileArchiveList.GetArchiveProperties(archiveId);

            // Dispatch follows the Type inside the metadata object, not the route it came from,
            // and casts to the matching concrete class; any other ObjectType value throws
            // ArgumentOutOfRangeException.
            return file.Type switch
            {
                ObjectType.File => _fileArchiveStorageService.SaveMetadata(fileArchiveProperties, contentGuid, (FileMetadata)file),
                ObjectType.View => _fileArchiveStorageService.SaveMetadata(fileArchiveProperties, contentGuid, (ViewMetadata)file),
                _ => throw new ArgumentOutOfRangeException()
            };
        }
    }
}
