/*
 * Answers GET requests with a snapshot of the file archives stored under the configured variable
 * directory. The persister loads that directory as a full tree, and the manager keeps its direct
 * subfolders that contain info.json. For each of those, the JSON file is read and deserialized to
 * get the archive id and database. The subfolder sizes and file counts are copied into the DTO. A
 * missing directory yields an empty archive list, and the response always reports IsHealth as
 * true.
 */
using Welletec.Plm.FileArchiveService.Configuration;
using Welletec.Plm.FileArchiveService.HealthCheck.DTO;
using Welletec.Plm.FileArchiveService.HealthCheck.Logic;
using Welletec.Plm.FileArchiveService.Services;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Welletec.Plm.Common;

namespace Welletec.Plm.FileArchiveService.HealthCheck
{
    [ApiController]
    [Route("[controller]")]
    public class HealthCheckController : ControllerBase
    {
        private readonly ApplicationConfiguration _config;
        private readonly HealthCheckFilePersister _filePersister;
        private readonly HealthCheckManager _manager;

        public HealthCheckController(IOptions<ApplicationConfiguration> config)
        {
            _config = config.Value;

            // Both helpers are built for each controller instance rather than injected; neither
            // one holds instance state.
            _filePersister = new HealthCheckFilePersister();
            _manager = new HealthCheckManager();
        }

        [HttpGet]
        public ActionResult<HealthCheckDto> ExecuteCheck()
        {
            var varPath = _config.VarPath;
            // The list starts empty so that a missing VarPath still produces a valid response with
            // no archives.
            IReadOnlyList<HealthCheckDirectory> fileArchiveDirectories = new List<HealthCheckDirectory>();

            if (_filePersister.DirectoryIsExist(varPath))
            {
                // This walks the whole tree under VarPath, so the cost grows with every file and
                // folder stored there.
                var variableDirectory = _filePersister.CreateDirectory(varPath);
                fileArchiveDirectories = _manager.GetFileArchives(variableDirectory);
            }

            var fileArchives = new List<HealthCheckDto.FileArchiveDto>();
            foreach (var fileArchive in fileArchiveDirectories)
            {
                // This call cannot throw here, because GetFileArchives kept only folders that
                // contain info.json.
                var archiveSignFile = _manager.GetSignFileArchive(fileArchive);
                var archiveMetadterial = _filePersister.ReadFileContent(archiveSignFile.Path);
                // JsonSerializer throws JsonException on malformed content, and that ends the
                // whole request with no partial result.
                var archiveFileMetadata = JsonSerializer.Deserialize<FileArchiveMetadata>(archiveMetadterial);

                var directoriesInfo = fileArchive.Directories
                    .Select(x => new HealthCheckDto.FileArchiveDto.DirectoryInfoDto()
                    {
                        DirectoryName = x.Name,
                        DirectorySize = x.Size.ToString(),
                        CountFiles = x.CountFiles
                    })
                    .ToList();

                var fileArchiveDto = new HealthCheckDto.FileArchiveDto()
                {
                    Id = archiveFileMetadata!.Id.ToString(),
                    Database = archiveFileMetadata.Database,
                    Name = fileArchive.Name,
                    DirectoriesInfo = directoriesInfo
                };

                fileArchives.Add(fileArchiveDto);
            }

            var result = new HealthCheckDto()
            {
                IsHealth = true,
                OSPlatformName = OSPlatformExtensions.GetOSPlatformName(),
                FileArchives = fileArchives,
            };

            return Ok(result);
        }
    }
}
