/*
 * Serves the text of files under the application's temp folder over HTTP GET, with the file path
 * carried in one route segment where "|" stands for the directory separator. Both actions map that
 * separator, check the resolved path against the temp folder before any read, and answer with the
 * content or a 400 with a message.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileProviders;
using System;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using System.Security.Cryptography;
using System.Net.Sockets;
using System.Security.Policy;

namespace Welletec.GARVANEX.Console.Controllers;

[ApiController]
[Route("api/[controller]")]
[AllowAnonymous]
public class logfileController : Microsoft.AspNetCore.Mvc.ControllerBase
{
    public logfileController(SessionData session)
    {
        // The shared logger may not be set yet, so logging is skipped when it is null.
        Microsoft.Extensions.Logging.ILogger? logger = CommonData.AppLogger;
        if (logger != null)
            CommonData.LogWarning(logger, "logfileController created  for username " + session.Username);
    }
    

    [HttpGet("{filepath}")]
    [DisableRequestSizeLimit]
    public async Task<IActionResult> Get(String filepath)
    {
        if (String.IsNullOrEmpty(filepath)) return BadRequest("Файл не задан");
        // For example, "logs|a.log" becomes "logs/a.log" on Linux and "logs\a.log" on Windows.
        String localFilePath = filepath.Replace("|", OperatingSystem.IsWindows() ? "\\" : "/");
        try
        {
            if (!IsInTempFolder(localFilePath)) return BadRequest("Не удалось прочитать файл " + filepath);
            String fileContent = await localFilePath.LoadFileContent(Encoding.Unicode);
            if (!String.IsNullOrEmpty(fileContent))
                return Ok(fileContent);
            // An empty file is reported as unreadable, like a failed read.
            return BadRequest("Не удалось прочитать файл " + filepath);
        }
        catch (Exception ex) 
        {
            // Any exception from the path check or the read becomes a 400 carrying its message.
            return BadRequest(ex.Message);
        }
    }
    [HttpGet("{filepath}/{maxLength}")]
    public async Task<IActionResult> Get(String filepath, int maxLength = 0)
    {
        if (String.IsNullOrEmpty(filepath)) return BadRequest("Файл не задан");
        String localFilePath = filepath.Replace("|", OperatingSystem.IsWindows() ? "\\" : "/");
        try
        {
            if (!IsInTempFolder(localFilePath)) return BadRequest("Не удалось прочитать файл " + localFilePath);
            // Passes a 500-line limit and a notice string to CommonFunc.ReadFirstLines.
            String fileContent = CommonFunc.ReadFirstLines(localFilePath, 500, "!!!!!Текст файла показан не полностью...");
            if (!String.IsNullOrEmpty(fileContent))
                return Ok(fileContent);
            return BadRequest("Не удалось прочитать файл " + localFilePath);
        }
        catch (Exception ex)
        {
            return BadRequest(ex.Message);
        }
    }

    /// <summary>
    /// The log files the console shows are the ones it keeps in its temp folder (logs fetched
    /// from agents and logs the user uploaded), so no other path is read.
    /// </summary>
    private static bool IsInTempFolder(String localFilePath)
    {
        // The trailing separator stops a sibling such as "/tmp2/x" from matching the prefix
        // "/tmp".
        String folder = Path.TrimEndingDirectorySeparator(Path.GetFullPath(CommonData.TempPath)) + Path.DirectorySeparatorChar;
        // GetFullPath resolves ".." first, so "tmp|..|x" normalizes outside the folder and fails
        // the check.
        return Path.GetFullPath(localFilePath).StartsWith(folder, OperatingSystem.IsWindows() ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
    }
}
