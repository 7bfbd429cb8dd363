using Welletec.Polynom.StorageService.DbService.Template;
using Welletec.Polynom.Tools;

namespace Welletec.Polynom.StorageService.DbService.Helpers
{
    /// <summary>
    /// Database templates: zip archives holding one backup of a database, named after the archive.
    /// </summary>
    internal class DatabaseTemplateHelper
    {
        private const string TemplateExtension = ".zip";

        private readonly DatabaseService _service;

        public DatabaseTemplateHelper(DatabaseService service)
        {
            _service = service;
        }

        public IEnumerable<DatabaseTemplate> GetTemplates(string path = null)
        {
            var folder = string.IsNullOrEmpty(path) ? _service.GetDefaultBackupPath() : path;
            if (!Directory.Exists(folder))
            {
                return Array.Empty<DatabaseTemplate>();
            }
            return Directory.GetFiles(folder, "*" + TemplateExtension).OrderBy(file => file).Select(GetTemplate).ToList();
        }

        public DatabaseTemplate GetTemplate(string templatePath)
        {
            if (string.IsNullOrEmpty(templatePath) || !File.Exists(templatePath))
            {
                throw new FileNotFoundException(templatePath);
            }
            var name = Path.GetFileNameWithoutExtension(templatePath);
            return new DatabaseTemplate
            {
                Name = name,
                Description = name,
                DatabaseName = name,
                Path = templatePath,
                Size = (int)Math.Min(int.MaxValue, new FileInfo(templatePath).Length)
            };
        }

        /// <summary>
        /// Backs the database up into the extraction folder and packs the backup into the template
        /// archive; size is the archive's volume size, as the zip tools take it.
        /// </summary>
        public void CreateTemplateFromDatabase(string templatePath, int size)
        {
            var backupFile = Path.Combine(_service.ExtractionPath, Path.GetFileNameWithoutExtension(templatePath) + ".backup");
            try
            {
                _service.BackupDatabase(backupFile);
                ZipTools.CreateZipArchive(templatePath, backupFile, size);
            }
            finally
            {
                if (File.Exists(backupFile))
                {
                    File.Delete(backupFile);
                }
            }
        }
    }
}
