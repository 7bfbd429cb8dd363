/*
 * Exposes archive consistency checks and cleanup. RunTestArchive scans the file and view areas of
 * an archive in parallel through the check service and maps both result sets into one response.
 * DeleteJunkFiles passes a client-chosen list of files to the same service for removal. Domain
 * exceptions from these calls are translated into API errors built by Error.
 */
using Welletec.Plm.FileArchiveService.Errors;
using Welletec.Plm.FileArchiveService.Exceptions;
using Welletec.Plm.FileArchiveService.Models;
using Welletec.Plm.FileArchiveService.Models.FileArchiveTest;
using Welletec.Plm.FileArchiveService.Services;
using Welletec.Plm.FileArchiveService.Services.FileArchiveTest;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Welletec.Plm.FileArchiveService.Controllers
{
    [ApiController]
    [Route("test")]
    public class TestArchiveController : ControllerBase
    {
        private readonly IFileArchiveCheckService _fileArchiveCheckService;
        private readonly IFileArchiveListService _fileArchiveList;

        public TestArchiveController(IFileArchiveCheckService fileArchiveCheckService, IFileArchiveListService fileArchiveList)
        {
            _fileArchiveCheckService = fileArchiveCheckService;
            _fileArchiveList = fileArchiveList;
        }

        [HttpPost("{faUid}")]
        public IActionResult RunTestArchive([FromRoute] Guid faUid, [FromBody] FileArchiveTestRequest request)
        {
            try
            {
                if (!_fileArchiveList.ArchiveExists(faUid))
                {
                    // Thrown rather than mapped inline, so the catch below turns every
                    // ArchiveNotFoundException into the API error in one place.
                    throw new ArchiveNotFoundException(faUid);
                }

                var checkMode = request.CheckMode;

                var tasks = new List<Task>();

                // Files and views are checked on separate tasks with the same check mode. WaitAll
                // blocks the request thread until both finish, so reading .Result below does not
                // wait again.
                var taskFiles = Task.Factory.StartNew(() => _fileArchiveCheckService.RunTestArchive(faUid, ObjectType.File, checkMode));
                var taskViews = Task.Factory.StartNew(() => _fileArchiveCheckService.RunTestArchive(faUid, ObjectType.View, checkMode));

                tasks.Add(taskFiles);
                tasks.Add(taskViews);

                Task.WaitAll(tasks.ToArray());

                // Each raw check result is converted with FileArchiveCheckService.Map before being
                // packed into the response, files first and views second.
                var resultFilesList = taskFiles.Result.Select(FileArchiveCheckService.Map).ToList();
                var resultViewsList = taskViews.Result.Select(FileArchiveCheckService.Map).ToList();

                return Ok(new FileArchiveTestResponse(resultFilesList, resultViewsList));
            }
            catch (ArchiveNotFoundException ex)
            {
                throw Error.ThrowFileArchiveNotExists(ex.ArchiveId);
            }
            catch (SubFolderNotFoundException ex)
            {
                // The API error carries both the archive id and the object type, so it identifies
                // which kind of subfolder was not found.
                throw Error.ThrowFileArchiveSubDirectoryNotFound(ex.ArchiveId, ex.Type);
            }
        }

        [HttpPost("{faUid}/delete")]
        public IActionResult DeleteJunkFiles([FromRoute] Guid faUid, [FromBody] DeleteJunkFilesRequest request)
        {
            try
            {
                // No archive existence check is made here; any ArchiveNotFoundException from the
                // service is caught below and turned into the same not-exists error.
                var response = _fileArchiveCheckService.DeleteJunkFiles(faUid, request.Files);

                return Ok(new DeleteJunkFilesResponse(response));
            }
            catch (ArchiveNotFoundException ex)
            {
                throw Error.ThrowFileArchiveNotExists(ex.ArchiveId);
            }
        }
    }
}
