/*
 * Serves agent self-update packages over anonymous HTTP. Get builds a list of agent packages from
 * the software catalogue and returns the description of the newest one for a requested extension
 * as JSON. Download then serves a catalogue file by the relative name that this description
 * carries. Both actions rebuild the catalogue with SoftList on every call and resolve files under
 * the download folder of the web root, so a package is offered only if it is both registered and
 * present on disk. GetContentType picks the response media type, and Index returns the browser
 * view.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.GARVANEX.Console.Controllers
{
    /// <summary>
    /// ДЛя обработки обращений по обновлению агента
    /// </summary>
    [ApiController]
    [Route("api/[controller]")]
    [AllowAnonymous]
    public class updaterController : Controller
    {

        public updaterController() { }

        /// <summary>
        /// Получение обновлений
        /// </summary>
        /// <param name="ext">расширение файла</param>
        /// <returns>описание последнего пакета обновления с заданным расширением в формате JSON</returns>
        [HttpGet]
        [Route("ext/{ext}")]
        [DisableRequestSizeLimit]
        public IActionResult Get(string ext)
        {
            CommonData.LogWarning("UpdaterController: получен Get-запрос " + ext);
            // An empty extension is rejected before the catalogue is read.
            if (String.IsNullOrEmpty(ext)) return BadRequest("Параметр не задан");
            List<DownloadPackage> objs = new List<DownloadPackage> { };
            StringComparison caseInsensitive = StringComparison.InvariantCultureIgnoreCase;
            var list = new SoftList(true, false);
            if (list.soft != null)
            {
                // Only entries whose file name starts with one of the two agent prefixes, compared
                // ignoring case, are considered, so other software in the catalogue is never
                // offered here.
                foreach (var soft in list.soft.Where(sft => sft.FileName.StartsWith("Welletec.GARVANEX.Agent", caseInsensitive) || sft.FileName.StartsWith("welletec-garvanex-agent", caseInsensitive)))
                {
                    string path = Path.Combine(CommonData.WebRootPath, "download", soft.FullRelativeName);

                    // Registered entries whose file is missing on disk are skipped silently, so
                    // every size sent to the agent comes from an existing file.
                    if (System.IO.File.Exists(path))
                    {
                        long size = new FileInfo(path).Length;
                        objs.Add(new DownloadPackage(soft.FullRelativeName, path, soft.VersionString, soft.Notes, soft.Stable, size));
                    }
                }
            }
            try
            {
                // The requested extension must equal the package's Extension exactly, and among
                // the matches the one with the highest Version is returned.
                var obj = objs.Where(pckg => pckg.Extension == ext).OrderByDescending(pckg => pckg.Version).FirstOrDefault();
                if (obj == null)
                {
                    // No match still answers 200 with a plain text message, so a caller has to
                    // tell it apart from the JSON description by its content.
                    return Ok("Файл не найден");
                }
                // Serialization uses the shared options from CommonSerializeOptions.
                string out_string = System.Text.Json.JsonSerializer.Serialize<DownloadPackage>(obj, CommonSerializeOptions.Get());
                return Ok(out_string);
            }
            catch (Exception exp)
            {
                CommonData.LogError("UpdaterController.Get(" + ext + ") error: " + exp.Message);
                return BadRequest(exp.Message);
            }
        }


        /// <summary>
        /// Скачивание файла (пакет для обновления)
        /// </summary>
        /// <param name="file">Полное имя файла, как возвращается в методе Get: Agent\1.3.0.0 Update\welletec-garvanex-agent-windows-x64.rar</param>
        /// <returns>Физический файл</returns>
        [HttpGet]
        [Route("download/{file}")]
        [DisableRequestSizeLimit]
        public IActionResult Download(string file)
        {
            CommonData.LogWarning("UpdaterController: получен Get-запрос Download " + file);
            // Empty names are rejected. The name variable holds only the last segment of the
            // requested path and is used only in error messages.
            if (file.Empty()) return BadRequest("Параметр не задан");
            string name = Path.GetFileName(file);
            
            try
            {
                var list = new SoftList(true, false);

                if (list.soft != null)
                {
                    // The lookup is an exact, case-sensitive match on FullRelativeName, so only
                    // catalogue entries can be served, and the disk path below is built from the
                    // entry rather than from the raw request.
                    Soft? soft = list.soft.Find(sft => sft.FullRelativeName == file);
                    if (soft == null)
                    {
                        return BadRequest("Файл не найден: " + name);
                    }
                    string path = Path.Combine(CommonData.WebRootPath, "download", soft.FullRelativeName);

                    if (!System.IO.File.Exists(path))
                    {
                        return BadRequest("Файл не найден : " + name);
                    }
                    CommonData.ConsoleInfo("Обращение к UpdaterController:  " + path, Microsoft.Extensions.Logging.LogLevel.Information);
                    string contentType = GetContentType(path);
                    // PhysicalFile sends the file straight from disk and offers the file's own
                    // name as the download name.
                    return this.PhysicalFile(path, contentType, Path.GetFileName(path));
                }
                else
                {
                    // A null catalogue gives 400 here, whereas Get in the same case just reports
                    // that no file was found.
                    return BadRequest("Обновления не найдены");
                }

            }
            catch (Exception exp)
            {
                CommonData.LogError("UpdaterController.Download(" + file + ") error: " + exp.Message);
                return BadRequest(exp.Message);
            }
        }
        private string GetContentType(string path)
        {
            // The extension is lowercased so .ZIP and .zip map alike. Everything other than .zip
            // and .pdf, including .exe and .msi, is sent as application/octet-stream.
            string ext = System.IO.Path.GetExtension(path).ToLowerInvariant();

            return ext switch
            {
                ".zip" => "application/zip",
                ".pdf" => "application/pdf",
                ".exe" => "application/octet-stream",
                ".msi" => "application/octet-stream",
                _ => "application/octet-stream",
            };
        }

        /// <summary>
        /// Для запроса Get в браузере
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> Index()
        {
            CommonData.LogWarning("UpdaterController: получен Get-запрос Index");
            return View();
        }

    }
}
