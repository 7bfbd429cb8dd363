/*
 * Returns the UTF-8 text of a file from the help folder under the web root. It answers 400 for an
 * empty name, a path leaving that folder, an empty or unreadable file, or a read error.
 */
namespace Welletec.GARVANEX.Console.Controllers;

using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using static Welletec.GARVANEX.Common.CommonData;

[ApiController]
[Route("api/[controller]")]
[AllowAnonymous]
public class helpController : Microsoft.AspNetCore.Mvc.ControllerBase
{
    public helpController()
    {
    }

    [HttpGet("{filename}")]
    [DisableRequestSizeLimit]
    public async Task<IActionResult> Get(String filename)
    {
        if (String.IsNullOrEmpty(filename)) return BadRequest("Файл не задан");
        String helpRoot = Path.GetFullPath(Path.Combine(CommonData.WebRootPath, "help"));
        String localFilePath = Path.GetFullPath(Path.Combine(helpRoot, filename));
        // Both paths are made absolute first, so "../x" resolves outside the folder and fails the
        // prefix test. The trailing separator stops a sibling folder such as "helpOld" from
        // passing.
        if (!localFilePath.StartsWith(helpRoot.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.Ordinal))
            return BadRequest("Недопустимое имя файла");
        try
        {
            String fileContent = await localFilePath.LoadFileContent(Encoding.UTF8);
            if (!String.IsNullOrEmpty(fileContent))
                return Ok(fileContent);
            return BadRequest("Не удалось прочитать файл " + filename);
        }
        catch(Exception ex)
        {
            return BadRequest(ex.Message);
        }
    }

}
