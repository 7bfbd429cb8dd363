/*
 * Identifies archive folders by whether they contain an info.json file, and fetches that file from
 * a given folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Plm.FileArchiveService.HealthCheck.Logic
{
    public class HealthCheckManager
    {
        private const string _infoJsonFileName = "info.json";

        public IReadOnlyList<HealthCheckDirectory> GetFileArchives(HealthCheckDirectory directory)
        {
            // Only direct children of the given folder and their immediate files are checked; an
            // info.json deeper down does not mark a folder as an archive.
            return directory.Directories
                .Where(x => x.Files.Any(y => y.Name == _infoJsonFileName))
                .ToList();
        }

        public HealthCheckFile GetSignFileArchive(HealthCheckDirectory directory)
        {
            var firstOrDefaultSignFile = directory.Files
                .FirstOrDefault(x => x.Name == _infoJsonFileName);

            // The name comparison is ordinal and case-sensitive, and a missing file throws
            // InvalidOperationException; folders returned by GetFileArchives always pass this
            // check.
            if (firstOrDefaultSignFile is null)
            {
                throw new InvalidOperationException(
                    $"Файл с именем {_infoJsonFileName} должен существовать в директории по пути: {directory.Path}");
            }

            return firstOrDefaultSignFile;
        }
    }
}
