using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.V1.Filters;
using Microsoft.AspNetCore.Authorization;
using Welletec.Polynom.Web.Api.Data.Attributes;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.File;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;
using Asp.Versioning;

namespace Welletec.Polynom.Web.Api.V1.Data
{
    /// <summary>
    /// Класс описывает работу файлов графической нотации
    /// </summary>
    [ApiVersion("1")]
    [Authorize]
    public class FileController : WebApiControllerBase
    {
        /// <summary>
        /// Сервис
        /// </summary>
        readonly IFileManagerService _fileManagerService;

        /// <summary>
        /// Upper bound on the upload size in bytes, shared by both request-size attributes on
        /// Upload and by the multipart reader. 2147483648 is 2^31 (2 GiB), one more than
        /// int.MaxValue, so it must stay a long.
        /// </summary>
        const long FileSizeLimit = 2147483648;

        /// <summary>
        /// Shared, never-modified options instance used only to read the default multipart boundary
        /// length limit. Creating it once avoids an allocation per upload.
        /// </summary>
        private static readonly FormOptions DefaultFormOptions = new FormOptions();

        /// <summary>
        /// Конструктор класса <see cref="FileController"/>
        /// </summary>
        /// <param name="authorizationService">Сервис авторизации</param>
        /// <param name="services">Провайдер сервисов</param>
        /// <param name="fileManagerService">Сервис файлов графической нотации</param>
        public FileController(
            IPolynomAuthorizationService authorizationService, 
            IServiceProvider services,
            IFileManagerService fileManagerService):base(authorizationService, services)
        {
            // Used only by Upload and Download, which work with stored file content directly
            // rather than through the data service returned by GetApi.
            _fileManagerService = fileManagerService;
        }

        /// <summary>
        /// Получить файл по идентификатору
        /// </summary>
        /// <param name="request">Запрос по идентификатору</param>
        /// <returns>Файл</returns>
        /// <response code="200">Ok</response>
        /// <response code="404">NotFound</response>
        [HttpPost("GetById")]
        public async Task<ActionResult<Api.Data.Interfaces.Models.Files.IFile>> GetById(IGetByIdRequest request, CancellationToken cancellationToken)
        {
            // The data service comes from GetApi on each request, so it is resolved for the
            // current caller and must be awaited before use. A missing file surfaces from the
            // service, not from this method.
            return new JsonResult(await (await GetApi(cancellationToken)).GetFileDataService().GetByIdAsync(request, cancellationToken));
        }

        /// <summary>
        /// Получить файл по идентификатору
        /// </summary>
        /// <param name="request">Запрос по идентификатору</param>
        /// <returns>Файл</returns>
        /// <response code="200">Ok</response>
        [HttpPost("GetByUid")]
        public async Task<ActionResult<Api.Data.Interfaces.Models.Files.IFile>> GetByUid(IGetByUidRequest request, CancellationToken cancellationToken)
        {
            // Wrapping the result in JsonResult serializes it with its runtime type rather than
            // the declared interface type.
            return new JsonResult(await (await GetApi(cancellationToken)).GetFileDataService().GetByUidAsync(request, cancellationToken));
        }

        /// <summary>
        /// Получить название файла по идентификатору
        /// </summary>
        /// <param name="request">Запрос по идентификатору</param>
        /// <returns>Название файла</returns>
        /// <response code="200">Ok</response>
        /// <response code="404">NotFound</response>
        [HttpPost("GetNameById")]
        public async Task<ActionResult<string>> GetNameById(IGetByIdRequest request, CancellationToken cancellationToken)
        {
            // The name is returned through Ok, so it goes through normal content negotiation
            // rather than being forced to JSON like the other lookups.
            var result = await (await GetApi(cancellationToken)).GetFileDataService().GetNameByIdAsync(request, cancellationToken);

            return Ok(result);
        }

        /// <summary>
        /// Получить файл по идентификатору документа
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <returns>Файлы</returns>
        /// <response code="200">Ok</response>
        [HttpPost("GetByDocument")]
        public async Task<ActionResult<List<Api.Data.Interfaces.Models.Files.IFile>>> GetByDocument(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            // The request identifier is the document identifier, not a file identifier. The result
            // is the list of files attached to that document.
            return new JsonResult(await (await GetApi(cancellationToken)).GetFileDataService().GetByDocumentAsync(request, cancellationToken));
        }
        
        /// <summary>
        /// Добавить в документ файл
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <response code="200">Ok</response>
        [HttpPost("AddToDocument")]
        public async Task<ActionResult> AddToDocument(IAddToDocumentRequest request, CancellationToken cancellationToken)
        {
            // The link between the file and the document is created by the data service. Ok is
            // returned only after that call completes without throwing.
            await (await GetApi(cancellationToken)).GetFileDataService().AddToDocumentAsync(request, cancellationToken);

            return Ok();
        }

        /// <summary>
        /// Получить файл по идентификатору фрагмента текста договора
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <returns>Файлы</returns>
        /// <response code="200">Ok</response>
        [HttpPost("GetByTicket")]
        public async Task<ActionResult<List<Api.Data.Interfaces.Models.Files.IFile>>> GetByTicket(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            // The request identifier is the contract text fragment identifier. The result is the
            // list of files attached to that fragment.
            return new JsonResult(await (await GetApi(cancellationToken)).GetFileDataService().GetByTicketAsync(request, cancellationToken));
        }

        /// <summary>
        /// Добавить в фрагмент текста договора файл
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <response code="200">Ok</response>
        [HttpPost("AddToTicket")]
        public async Task<ActionResult> AddToTicket(IAddToTicketRequest request, CancellationToken cancellationToken)
        {
            // The link between the file and the fragment is created by the data service. Ok is
            // returned only after that call completes without throwing.
            await (await GetApi(cancellationToken)).GetFileDataService().AddToTicketAsync(request, cancellationToken);

            return Ok();
        }

        /// <summary>
        /// Переименовать файл
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <response code="200">Ok</response>
        /// <response code="404">NotFound</response>
        [HttpPost("Rename")]
        public async Task<ActionResult> Rename(IRenameFileRequest request, CancellationToken cancellationToken)
        {
            // Only the record is changed through the data service. A missing file is reported by
            // the service.
            await (await GetApi(cancellationToken)).GetFileDataService().RenameAsync(request, cancellationToken);

            return Ok();
        }

        /// <summary>
        /// Заменить файл
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <response code="200">Ok</response>
        /// <response code="404">NotFound</response>
        [HttpPost("Replace")]
        public async Task<ActionResult> Replace(IReplaceRequest request, CancellationToken cancellationToken)
        {
            // The replacement goes through the data service, like the other record operations. A
            // missing file is reported by the service.
            await (await GetApi(cancellationToken)).GetFileDataService().ReplaceAsync(request, cancellationToken);

            return Ok();
        }

        /// <summary>
        /// Загрузить файл
        /// </summary>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Информация о файле в сторадже</returns>
        /// <response code="200">Ok</response>         
        [DisableFormValueModelBinding]
        [HttpPost]
        [Route("Upload")]
        [Consumes("multipart/form-data")]
        [RequestSizeLimit(FileSizeLimit)]
        [RequestFormLimits(MultipartBodyLengthLimit = FileSizeLimit)]
        [UploadFile]
        [UploadFileWithEvents]
        public async Task<ActionResult<string>> Upload(CancellationToken cancellationToken)
        {
            // The body is read by hand because form model binding is disabled for this action, so
            // the stream has not yet been consumed. The boundary length is capped by the framework
            // default, and the content length by FileSizeLimit, so the reader enforces the same
            // bound as the attributes. The whole file is held in memory as one array.
            byte[] uploadedFile = await MultipartRequestHelper.ReadMultipartContentAsync(Request.Body, Request.ContentType, DefaultFormOptions.MultipartBoundaryLengthLimit, FileSizeLimit);

            // The bytes go straight to the file manager service. The value returned identifies the
            // file in storage and is what a later Download request passes as FileName.
            var result = await _fileManagerService.AddAsync(uploadedFile, cancellationToken); ;

            // The storage information from AddAsync is returned as is.
            return Ok(result);
        }

        /// <summary>
        /// Скачать файл
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Файл</returns>
        /// <response code="200">Ok</response>
        [HttpPost("Download")]
        [DownloadFile]
        [DownloadFileWithEvents]
        public async Task<FileStreamResult> Download(IDownloadFileRequest request, CancellationToken cancellationToken)
        {
            // FileName is the storage name produced by Upload, not the user-facing name. The
            // returned stream is handed to FileStreamResult, which disposes it after writing the
            // response.
            var content = await _fileManagerService.GetStreamAsync(request.FileName, cancellationToken);
            // The name shown to the client is derived from the storage name, so the download keeps
            // the name the file had when it was uploaded.
            var originFileName = _fileManagerService.GetOriginFileName(request.FileName);

            // The generic binary type makes clients save the content rather than render it.
            // Passing the name sets the attachment file name in Content-Disposition.
            return File(content, "application/octet-stream", originFileName);
        }

        /// <summary>
        /// Удалить файл
        /// </summary>
        /// <param name="request">Объект запроса</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns></returns>
        /// <response code="200">Ok</response>
        [HttpPost("Delete")]
        public async Task<ActionResult> Delete(IDeleteRequest request, CancellationToken cancellationToken)
        {
            // Deletion goes through the data service, like the other record operations, not
            // through the file manager service.
            await (await GetApi(cancellationToken)).GetFileDataService().DeleteAsync(request, cancellationToken);

            return Ok();
        }
    }
}
