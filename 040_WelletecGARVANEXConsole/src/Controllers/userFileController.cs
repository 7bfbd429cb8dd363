/*
 * Lets the session's user download files from their own folder under the temporary download
 * directory. The user name is taken from the injected SessionData when the controller is created,
 * and every request is confined to that user's folder.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.GARVANEX.Console.Controllers
{
    /// <summary>
    /// Обработчик обращений по скачиванию файлов пользователя
    /// </summary>
    [ApiController]
    [Route("api/[controller]")]
    [AllowAnonymous]
    public class userfileController : Controller
    {
        private string user { get; set; } = "";
        /// <summary>
        /// КОнструктор
        /// </summary>

        public userfileController(SessionData session)
        {
            // The name is captured once per controller instance and fixes which folder Download
            // may read.
            user = session.Username;
            if (CommonData.AppLogger != null) CommonData.LogWarning(CommonData.AppLogger, "fileController created for username " + session.Username);
            
        }
        /// <summary>
        /// Скачивание файла
        /// </summary>
        /// <param name="file">Имя файла во временной папке пользователя</param>
        /// <returns>Физический файл</returns>
        [HttpGet]
        [Route("download/{file}")]
        [DisableRequestSizeLimit]
        public IActionResult Download(string file)
        {
            
            if (file.Empty()) return BadRequest("Параметр не задан");
            // Both paths are made absolute so that any .. segments in the request are resolved
            // before the prefix check below.
            string userDir = Path.GetFullPath(Path.Combine(CommonData.TempPath, "download", user));
            string path = Path.GetFullPath(Path.Combine(userDir, file));
            // The prefix gets a trailing separator so a sibling folder cannot pass. With userDir
            // /tmp/download/bob, /tmp/download/bob2/x fails while /tmp/download/bob/x passes, and
            // ../alice/x resolves to /tmp/download/alice/x and is refused.
            string userDirPrefix = Path.EndsInDirectorySeparator(userDir) ? userDir : userDir + Path.DirectorySeparatorChar;
            if (!path.StartsWith(userDirPrefix, StringComparison.Ordinal))
            {
                return BadRequest("Файл не найден: " + Path.GetFileName(file));
            }
            if (!System.IO.File.Exists(path)) {
                return BadRequest("Файл не найден: " + path);
            }

            try
            {
                CommonData.ConsoleInfo("Обращение к FileController:  " + path, Microsoft.Extensions.Logging.LogLevel.Information);
                // The file result takes ownership of the opened stream and disposes it after the
                // response is written.
                return this.File(new FileStream(path, FileMode.Open), "application/octet-stream", Path.GetFileName(path));

            }
            catch (Exception exp)
            {
                CommonData.ConsoleInfo("Обращение к FileController.Error: " + exp.Message, Microsoft.Extensions.Logging.LogLevel.Information);
                return BadRequest(exp.Message);
            }
        }
    }
}
