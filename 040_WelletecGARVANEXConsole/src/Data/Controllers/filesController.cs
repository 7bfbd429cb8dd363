/*
 * Serves files from ConsoleFileRepoService over HTTP with anonymous access allowed. One endpoint
 * returns the repository listing as JSON, and three return a single file chosen by a relative path
 * and an optional repository name. Each file endpoint checks both values with IsRepoRelativePath
 * and then asks the service for the local path, answering with an error when none is resolved. The
 * file endpoints differ in response form: two stream the file directly, and one sends a multipart
 * body that holds the request as JSON and the file.
 */
using Microsoft.AspNetCore.Mvc;
using Welletec.GARVANEX.Common;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.IO;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;
using System.Text;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net;
using Welletec.GARVANEX.Common.FileRepo;
using System.Threading.Tasks;
using System.Linq;
using Microsoft.AspNetCore.Authorization;

namespace Welletec.GARVANEX.Console.Data.Controllers;

[ApiController]
[Route("api/[controller]")]
[AllowAnonymous]
public class filesController : ControllerBase
{
    Microsoft.Extensions.Logging.ILogger logger;
    ConsoleFileRepoService repoSrv;
    IList<FileRepoElement> StorageFiles = new List<FileRepoElement>();

    public filesController(ConsoleFileRepoService fileRepoSrv, WorkSpace workSpace)
    {
        // Taken from the application's service provider; it stays null when no logger factory is
        // registered.
        logger = Program.App.Services.GetService<ILoggerFactory>()?.CreateLogger<filesController>();
        repoSrv = fileRepoSrv;
    }

    // GET api/<filesController>
    [HttpGet]
    public async Task<IActionResult> Get()
    {
        IList<FileRepoElement> StorageFiles = await repoSrv?.GetFiles("");
        if (StorageFiles != null)
        {
            // The listing is serialized with the shared options into a JSON string, which becomes
            // the response value.
            var json = System.Text.Json.JsonSerializer.Serialize(StorageFiles.ToList(), CommonSerializeOptions.Get());
            return Ok(json);
        }

        // A null listing still produces a success result, carrying a null value.
        return Ok(null);

    }

    // GET api/<filesController>/file?RelativeFilePath=СПРАВКА ДЛЯ КЛИЕНТОВ/Word_Files/mailmsg-binary.docx
    [HttpGet("file")]
    [DisableRequestSizeLimit]
    public async Task<IActionResult> Get([FromServices] WorkSpace workSpace,
        [FromQuery] FileRequest request)
    {
        if (request.RelativeFilePath.Empty())
        {
            return BadRequest(("Не задан параметр RelativeFilePath"));
        }
        try
        {
            // A rooted path or a ".." segment skips the lookup, so the request ends up in the
            // not-found branch; a null RepoName is passed as an empty string.
            string? localFilePath = IsRepoRelativePath(request.RelativeFilePath, request.RepoName) ? repoSrv?.GetFilePath(request.RelativeFilePath ?? "", request.RepoName??"") : null;
            if (!localFilePath.Empty())
            {
                // The file is opened with FileShare.Read so that other readers can open it too,
                // and the FileStreamResult disposes the stream once the response is written.
                return File(new FileStream(localFilePath!, FileMode.Open, FileAccess.Read, FileShare.Read), "application/octet-stream", Path.GetFileName(localFilePath));
            }
            else
            {
                CommonData.ConsoleInfo($"Обращение к filesController[{workSpace.CurrentUser}].GetFile : Путь не найден {request.RelativeFilePath}", LogLevel.Information);
                return BadRequest(($"Путь не найден {request.RelativeFilePath} [{workSpace.CurrentUser} {workSpace.CurrentUserInfo}]"));
            }
        }
        catch (Exception ex)
        {
            // Any failure, such as an unreadable file, becomes a 400 response carrying the error
            // text and the current user.
            CommonData.ConsoleInfo($"Обращение к filesController[{workSpace.CurrentUser} {workSpace.CurrentUserInfo}].GetFile.Error: {ex.Message}", LogLevel.Information);
            return BadRequest(($"Ошибка при попытке получения {request.RelativeFilePath}: {ex.Message} [{workSpace.CurrentUser} {workSpace.CurrentUserInfo}]"));
        }
    }


    // GET api/<filesController>/downloadfile?RelativeFilePath=СПРАВКА ДЛЯ КЛИЕНТОВ/Word_Files/mailmsg-binary.docx
    [HttpGet("downloadfile")]
    [DisableRequestSizeLimit]
    public async Task<ActionResult<HttpResponseMessage>> DownloadFile([FromQuery] FileRequest request)
    {
        if (request.RelativeFilePath.Empty())
        {
            return BadRequest();
        }
        try
        {
            string? localFilePath = IsRepoRelativePath(request.RelativeFilePath, request.RepoName) ? repoSrv?.GetFilePath(request.RelativeFilePath ?? "", request.RepoName??"") : null;
            var response = new HttpResponseMessage(HttpStatusCode.OK);
            if (!string.IsNullOrEmpty(localFilePath))
            {
                var fileStream = System.IO.File.OpenRead(localFilePath);
                {
                    response.Content = new StreamContent(fileStream);
                    response.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                    response.Content.Headers.ContentLength = fileStream.Length;
                    response.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment")
                    {
                        FileName = Path.GetFileName(localFilePath)
                    };
                }

                return File(fileStream, "application/octet-stream", Path.GetFileName(localFilePath));
            }
            else
            {
                CommonData.ConsoleInfo($"Обращение к filesController.Download({request.RelativeFilePath}): NOT FOUND", LogLevel.Information);
                // Unlike the "file" endpoint, a missing path here returns ProblemDetails with
                // status 500 rather than 400.
                return Problem("Файл не найден " + request.RelativeFilePath);
            }
        }
        catch (Exception ex)
        {
            CommonData.ConsoleInfo("Обращение к filesController.Download.Error: " + ex.Message, LogLevel.Information);
            return Problem("Ошибочка вышла! " + ex.Message);
        }
    }



    // GET api/<filesController>/download?RelativeFilePath=СПРАВКА ДЛЯ КЛИЕНТОВ/Word_Files/mailmsg-binary.docx
    [HttpGet("download")]
    [DisableRequestSizeLimit]
    public async Task<ActionResult> Download([FromQuery] FileRequest request)
    {
        if (request.RelativeFilePath.Empty())
        {
            return BadRequest();
        }

        try
        {
            string? localFilePath = IsRepoRelativePath(request.RelativeFilePath, request.RepoName) ? repoSrv?.GetFilePath(request.RelativeFilePath ?? "", request.RepoName ?? "") : null;
            if (!string.IsNullOrEmpty(localFilePath))
            {
                // The body is multipart/form-data with a "Data" part holding the request as JSON
                // and a "File" part holding the file bytes; double quotes are trimmed from the
                // file name.
                var multipartFormData = new MultipartFormDataContent();
                string contentJson = System.Text.Json.JsonSerializer.Serialize(request, CommonSerializeOptions.Get());
                HttpContent data = new StringContent(contentJson, Encoding.UTF8, "application/json");
                multipartFormData.Add(data, "Data");

                FileInfo file = new FileInfo(localFilePath);
                var fileStream = System.IO.File.OpenRead(localFilePath);
                multipartFormData.Add(new StreamContent(fileStream)
                {
                    Headers =
                {
                    ContentLength = file!.Length,
                    ContentType = new MediaTypeHeaderValue("application/octet-stream"),
                    ContentDisposition =  new ContentDispositionHeaderValue("attachment")
                    }
                }, "File", Path.GetFileName(localFilePath).Trim('"'));

                // Disposal is tied to the end of the request so the multipart content and its file
                // stream stay open while the stream from ReadAsStreamAsync is being written.
                HttpContext.Response.RegisterForDispose(multipartFormData);
                // The content type comes from the multipart headers and includes the boundary,
                // which a client needs in order to split the parts.
                return File(await multipartFormData.ReadAsStreamAsync(), multipartFormData.Headers.ContentType!.ToString());
            }
            else
            {
                return Problem("Файл не найден " + request.RelativeFilePath);
            }
        }
        catch (Exception ex)
        {
            return Problem("Ошибочка вышла! " + ex.Message);
        }
    }

    /// <summary>
    /// Both values are checked: the result is false if either is rooted or has a segment equal to
    /// ".." after trimming, splitting on both slash kinds. For example, "docs/../x.txt" and
    /// "/etc/x" fail while "docs/x.txt" passes, and null counts as empty and passes.
    /// </summary>
    private static bool IsRepoRelativePath(string? relativeFilePath, string? repoName)
    {
        foreach (var p in new[] { relativeFilePath ?? "", repoName ?? "" })
        {
            if (Path.IsPathRooted(p) || p.Split('/', '\\').Any(s => s.Trim() == "..")) return false;
        }
        return true;
    }


}
