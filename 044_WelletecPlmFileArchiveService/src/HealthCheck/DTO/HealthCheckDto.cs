/*
 * The response body of the health-check endpoint. It holds a health flag and the host OS name, and
 * for each archive its id, its database, its folder name and statistics for each subfolder.
 */
using System.Collections.Generic;

namespace Welletec.Plm.FileArchiveService.HealthCheck.DTO
{
    public class HealthCheckDto
    {
        public bool IsHealth { get; set; }

        public string OSPlatformName { get; set; }

        public List<FileArchiveDto> FileArchives { get; set; }

        public class FileArchiveDto
        {
            public string Id { get; set; }
            public string Database { get; set; }
            public string Name { get; set; }
            public List<DirectoryInfoDto> DirectoriesInfo { get; set; }

            public class DirectoryInfoDto
            {
                public string DirectoryName { get; set; }
                /// <summary>
                /// This is preformatted text such as "1.5 KByte" taken from
                /// HealthCheckDirectorySize.ToString, not a number.
                /// </summary>
                public string DirectorySize { get; set; }
                /// <summary>
                /// Only nested content.bin files are counted, including those in deeper subfolders.
                /// </summary>
                public int CountFiles { get; set; }
            }
        }
    }
}
