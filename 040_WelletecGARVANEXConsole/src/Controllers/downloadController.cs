/*
 * Serves the update files listed in a SoftList from the download folder under the web root. It
 * offers a wildcard search that returns the newest match, a full index, the list of repository
 * folders from the database, and the file download itself. Each request builds a fresh SoftList,
 * and only entries whose file exists on disk are reported or sent. Results are serialized to JSON
 * with CommonSerializeOptions and returned as text, and exceptions become 400 responses carrying
 * the message.
 */
using Welletec.GARVANEX.PGSQL;

namespace Welletec.GARVANEX.Console.Controllers;

using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

[ApiController]
[Route("api/[controller]")]
[AllowAnonymous]
public class downloadController : Controller
{
    private readonly ILogger _logger;
    private readonly WorkSpace _workSpace;
    public downloadController(WorkSpace workSpace, ILoggerFactory loggerFactory)
    {
        _workSpace = workSpace;
        _logger = loggerFactory.CreateLogger<downloadController>();
    }

    /* find - GET-запрос для поиска файла в нашем списке обновлений */
    [HttpGet]
    [Route("find/{template}")]
    [DisableRequestSizeLimit]
    public IActionResult Find(string template)
    {
        if (string.IsNullOrEmpty(template))
        {
            CommonData.LogError("DownloadController: получен запрос Find, параметр <template> не задан.");
            return BadRequest("Параметр не задан");
        }

        List<DownloadPackage> ret = new List<DownloadPackage>();
        try
        {
            SoftList list = new SoftList(true, false);
            if (list.soft != null)
            {
                // Regex.Escape makes the template literal, then its escaped asterisks become ".*",
                // so "*" is the only wildcard: "setup*.exe" becomes "setup.*\.exe". The pattern is
                // not anchored, so it may match anywhere inside a file name.
                string templateEx = System.Text.RegularExpressions.Regex.Escape(template).Replace("\\*", ".*");
                // Matching ignores case and times out after one second; a timeout throws and ends
                // in the catch below as a 400.
                foreach (Soft sft in list.soft.Where(sft => System.Text.RegularExpressions.Regex.IsMatch(sft.FileName, templateEx, System.Text.RegularExpressions.RegexOptions.IgnoreCase, TimeSpan.FromSeconds(1))).ToList())
                {
                    String localFilepath = Path.Combine(CommonData.WebRootPath, "download", sft.FullRelativeName);
                    if (System.IO.File.Exists(localFilepath))
                    {
                        FileInfo fi = new FileInfo(localFilepath);
                        (Boolean suc, Version? ver) = fi.Version();
                        // The version is always re-read from the file here, replacing whatever the
                        // list held, and a null result clears it.
                        sft.Version = ver is null ? null : new VersionInfo(ver);
                        long length = new System.IO.FileInfo(localFilepath).Length;
                        ret.Add(new DownloadPackage(sft.FullRelativeName, localFilepath, sft.VersionString, sft.Notes, sft.Stable, length));
                    }
                }
            }
            // Picks the match with the highest Version. With no match the answer is still 200,
            // carrying a not-found text instead of JSON.
            var package = ret?.OrderByDescending(pckg => pckg.Version).FirstOrDefault();
            if (package == null)
                return Ok("Файл не найден");
            string result = JsonSerializer.Serialize(package, CommonSerializeOptions.Get());
            return Ok(result);
        }
        catch (Exception ex) { return BadRequest(ex.Message); }
    }


    [HttpGet]
    [Route("index")]
    [DisableRequestSizeLimit]
    public IActionResult Index()
    {
        List<DownloadPackage>? ret = new List<DownloadPackage>();
        try
        {
            SoftList list = new SoftList(true, false);
            if (list.soft != null)
            {
                foreach (Soft sft in list.soft.ToList())
                {
                    String localFilepath = Path.Combine(CommonData.WebRootPath, "download", sft.FullRelativeName);
                    if (System.IO.File.Exists(localFilepath))
                    {
                        // Unlike Find, the index reads the file version only when the list entry
                        // has none.
                        if (sft.Version == null)
                        {
                            FileInfo fi = new FileInfo(localFilepath);
                            (Boolean suc, Version? ver) = fi.Version();
                            sft.Version = ver is null ? null : new VersionInfo(ver);
                        }
                        long length = new System.IO.FileInfo(localFilepath).Length;
                        ret.Add(new DownloadPackage(sft.FullRelativeName, localFilepath, sft.VersionString, sft.Notes, sft.Stable, length));
                    }
                }
            }
            // Always a JSON array, empty when list.soft is null or no listed file exists.
            String result = JsonSerializer.Serialize(ret, CommonSerializeOptions.Get());
            return Ok(result);
        }
        catch (Exception ex) { return BadRequest(ex.Message); }
    }


    [HttpGet]
    [Route("repolist")]
    [DisableRequestSizeLimit]
    public IActionResult Repolist()
    {
        List<String> retlist = new List<string>();
        try
        {

            // Repository folders come from the database through the PgEngine of the shared
            // WorkSpace, and only each folder path is returned.
            var repos = RepoGetter.GetRepos(_workSpace.PgEngine, _logger);
            foreach (var repo in repos)
            {
                retlist.Add(repo.RepoFolder.Path);
            }

            String result = JsonSerializer.Serialize(retlist, CommonSerializeOptions.Get());
            return Ok(result);
        }
        catch (Exception ex) { return BadRequest(ex.Message); }
    }



    [HttpGet]
    [Route("download/{file}")]
    [DisableRequestSizeLimit]
    public IActionResult Download(string file)
    {
        if (file.Empty())
        {
            return BadRequest("Параметр не задан");
        }

        // A route segment cannot hold a path separator, so callers send "§" in its place, and it
        // is turned back into DownloadPackage.Slash before matching.
        file = file.Replace("§", DownloadPackage.Slash);
        String filename = Path.GetFileName(file);
        try
        {
            SoftList list = new SoftList(true, false);
            if (list.soft != null)
            {
                // The request must equal a listed FullRelativeName, ignoring case; only such names
                // are mapped to a local path and served.
                Soft? soft = list.soft.Find(sft => sft.FullRelativeName.Equals(file, StringComparison.InvariantCultureIgnoreCase));

                /* файл отсутствует на сервере */
                if (soft == null)
                {
                    return BadRequest("Файл не найден: " + filename);
                }

                String localFilepath = Path.Combine(CommonData.WebRootPath, "download", soft.FullRelativeName);
                if (!System.IO.File.Exists(localFilepath))
                {
                    return BadRequest("Файл не найден : " + filename);
                }
                CommonData.LogInfo("DownloadController отправил файл " + Path.GetFileName(localFilepath));
                // Sent as a binary attachment under its own file name.
                return PhysicalFile(localFilepath, "application/octet-stream", Path.GetFileName(localFilepath));

            }
            // Reached when list.soft is null.
            return BadRequest("Обновления не найдены");
        }
        catch (Exception ex)
        {
            CommonData.LogError("Обращение к UpdaterController.Error: " + ex.Message);
            return BadRequest(ex.Message);
        }
    }


}
