/*
 * Manages profile storages: it describes defaults, reports a storage's status from its schema
 * version, and keeps the current storage location in a file under the WELLETEC_COD_PATH folder.
 * Create, update, and database-to-database import or export go to the provider-specific
 * IRepositoryManager that RepositoryManagerFactory picks from the location's provider. File import
 * and export go through SqlDatabaseIntermediateArchive with a schema read from an embedded XML
 * resource. Each long operation reports start, connection and end messages only when a progress
 * sink is given.
 */
using Welletec.Data;
using Welletec.Extensions;
using Welletec.Profiles.Repositories;
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace Welletec.Profiles
{
    /// <summary>
    /// Менеджер разделов.
    /// </summary>
    public class RepositoriesManager : IRepositoriesManager
    {
        /// <summary>
        /// Возвращает описание менеджера разделов.
        /// </summary>
        /// <returns>Возвращает описание менеджера разделов.</returns>
        public RepositoriesManagerDescription GetDescription()
        {
            // Default settings for a new profile storage: SQL Server on this machine, the
            // WelletecProfile database and SQL login rather than integrated security. They are
            // turned into the default location offered by the description.
            var builder = new DbConnectionStringBuilder
            {
                DataSource = Environment.MachineName,
                InitialCatalog = "WelletecProfile",
                IntegratedSecurity = false,
                UserId = "asconprofile",
                Provider = "mssql"
            };

            // The description offers import and export only through the "file" provider, and its
            // default location is built from the connection settings above.
            return new RepositoriesManagerDescription
            {
                Name = "Profiles",
                DisplayName = Resources.ProfilesRepository,
                Icon = (char)0xE2EF,
                AllowImport = true,
                AllowExport = true,
                SupportedImportProviders = "file",
                SupportedExportProviders = "file",
                DefaultRepositoryLocation = builder.ToRepositoryLocation()
            };
        }
        /// <summary>
        /// Статус раздела.
        /// </summary>
        /// <param name="location">Расположение раздела.</param>
        /// <returns>Статус раздела.</returns>
        public RepositoryStatus GetRepositoryStatus(RepositoryLocation location)
        {
            if (location is null)
                throw new ArgumentNullException(nameof(location));

            // The factory picks the manager by location.Provider ("mssql" or "pgsql") and throws
            // for any other provider before a version is read.
            VersionInfo version = RepositoryManagerFactory.Create(location).GetVersion();
            // Major -1 means no storage exists and 0 means the storage is not supported. Otherwise
            // a version that CompareTo ranks below Current needs an update, and an equal or higher
            // one is Normal, so a storage newer than Current also reports Normal.
            if (version.Major == -1)
                return RepositoryStatus.NotExists;
            else if (version.Major == 0)
                return RepositoryStatus.Unsupported;
            else if (version.CompareTo(Versions.Current) < 0)
                return RepositoryStatus.UpdateRequired;
            else
                return RepositoryStatus.Normal;
        }

        /// <summary>
        /// Возвращает расположение текущего раздела профилей.
        /// </summary>
        /// <returns>Расположение текущего раздела профилей.</returns>
        public RepositoryLocation GetCurrentRepositoryLocation()
        {
            // The machine file that names the current storage lives in the folder given by
            // WELLETEC_COD_PATH. Without that folder neither reading nor writing can go on.
            string codPath = GetCodPath();
            // A missing folder is an error here, while GetCodPath itself only logs it.
            if (string.IsNullOrEmpty(codPath))
            {
                throw new InvalidOperationException(Resources.UnableToDetermineCODPath);
            }

            var profilesFilePath = Path.Combine(codPath, "Welletec.Profiles.dat");
            // A missing file is not an error: it means no current storage has been chosen yet, and
            // the caller gets RepositoryLocation.Empty.
            if (!File.Exists(profilesFilePath))
            {
                return RepositoryLocation.Empty;
            }

            string location;
            try
            {
                location = File.ReadAllText(profilesFilePath);
            }
            catch (Exception exception)
            {
                // Any read failure is rethrown as InvalidOperationException, with the original
                // exception kept as the inner exception.
                throw new InvalidOperationException(Resources.UnableToReadProfilesConfigurationFile, exception);
            }

            // The file holds Base64 of the location text's UTF-16 (little-endian) bytes, the
            // reverse of SetCurrentRepositoryLocation. For example, "A" is stored as bytes 41 00,
            // which is "QQA=". Malformed content makes Convert.FromBase64String throw
            // FormatException, which falls outside the try above and so is not wrapped.
            return new RepositoryLocation(Encoding.Unicode.GetString(Convert.FromBase64String(location)));
        }

        /// <summary>
        /// Задаёт расположение текущего раздела профилей.
        /// </summary>
        /// <param name="location">Расположение текущего раздела профилей.</param>
        public void SetCurrentRepositoryLocation(RepositoryLocation location)
        {
            if (location is null)
            {
                throw new ArgumentNullException(nameof(location));
            }

            string codPath = GetCodPath();
            // Uses the same check as GetCurrentRepositoryLocation, so both methods fail alike when
            // the folder is unknown.
            if (string.IsNullOrEmpty(codPath))
            {
                throw new InvalidOperationException(Resources.UnableToDetermineCODPath);
            }

            string profilesFilePath = Path.Combine(codPath, "Welletec.Profiles.dat");
            try
            {
                // WriteAllText replaces any earlier file, and the stored text is what
                // GetCurrentRepositoryLocation decodes and passes back to the RepositoryLocation
                // constructor.
                File.WriteAllText(profilesFilePath, Convert.ToBase64String(Encoding.Unicode.GetBytes(location.ToString())));
            }
            catch (Exception exception)
            {
                // Write failures, such as a missing folder or denied access, are wrapped like read
                // failures.
                throw new InvalidOperationException(Resources.UnableToWriteProfilesConfigurationFile, exception);
            }
        }

        /// <summary>
        /// Создаёт раздел.
        /// </summary>
        /// <param name="location">Расположение раздела.</param>
        /// <param name="progress">Интерфейс для информирования о ходе выполнения операции.</param>
        public void CreateRepository(RepositoryLocation location, IProgress<string> progress)
        {
            if (location is null)
                throw new ArgumentNullException(nameof(location));

            // Progress is optional, and with null every report in this method is skipped.
            if (progress != null)
            {
                progress.Report("Создание базы данных начато: " + DateTime.Now.ToString("dd-MM-yy_HH-mm-ss"));
                progress.Report("Строка соединения с базой данных: : " + DbConnectionStringBuilder.Parse(location).ToString("MP"));
            }

            IRepositoryManager repositoryManager = RepositoryManagerFactory.Create(location);
            // Any exception from Create propagates, so the completion message below is reported
            // only after a successful build.
            repositoryManager.Create();

            if(progress != null)
                progress.Report("Создание базы данных завершено: " + DateTime.Now.ToString("dd-MM-yy_HH-mm-ss"));
        }

        /// <summary>
        /// Обновляет раздел.
        /// </summary>
        /// <param name="location">Расположение раздела.</param>
        /// <param name="progress">Интерфейс для информирования о ходе выполнения операции.</param>
        public void UpdateRepository(RepositoryLocation location, IProgress<string> progress)
        {
            if (location is null)
                throw new ArgumentNullException(nameof(location));

            if (progress != null)
            {
                progress.Report("Обновление базы данных начато: " + DateTime.Now.ToString("dd-MM-yy_HH-mm-ss"));
                progress.Report("Строка соединения с базой данных: : " + DbConnectionStringBuilder.Parse(location).ToString("MP"));
            }

            IRepositoryManager repositoryManager = RepositoryManagerFactory.Create(location);
            // Works like CreateRepository but calls Update on the provider's manager. A failure
            // skips the completion message.
            repositoryManager.Update();

            if(progress != null)
                progress.Report("Обновление базы данных завершено: " + DateTime.Now.ToString("dd-MM-yy_HH-mm-ss"));
        }

        /// <summary>
        /// Производит импорт в раздел.
        /// </summary>
        /// <param name="location">Расположение раздела.</param>
        /// <param name="fromLocation">Расположение источника.</param>
        /// <param name="progress">Интерфейс для информирования о ходе выполнения операции.</param>
        public void ImportRepository(RepositoryLocation location, RepositoryLocation fromLocation, IProgress<string> progress)
        {
            if (location is null)
                throw new ArgumentNullException(nameof(location));

            if (progress != null)
            {
                progress.Report("Импорт запущен: " + DateTime.Now.ToString("dd-MM-yy_HH-mm-ss"));
                progress.Report("Строка соединения с базой данных: " + DbConnectionStringBuilder.Parse(location).ToString("MP"));
            }

            // The intermediate schema is read from the embedded IntermediateSchema.xml and tied to
            // the target's provider, so archive data is mapped to that database's dialect.
            var intermediateSchema = new SqlDatabaseIntermediateSchema(
                XDocument.Parse(Assembly.GetExecutingAssembly().GetTextResource(@"Profiles\Repositories\IntermediateSchema.xml")).Root,
                location.Provider);

            // For the "file" provider, fromLocation.Parameters holds the archive path rather than
            // connection settings.
            if (fromLocation.Provider == "file")
            {
                if (progress != null)
                    progress.Report("Импорт данных из файла: " + fromLocation.Parameters);

                // Loads the archive at that path into the target storage, and progress is passed
                // on so the archive code can report its own steps.
                SqlDatabaseIntermediateArchive.Load(location, fromLocation.Parameters, intermediateSchema, progress);
            }
            else
            {
                if (progress != null)
                    progress.Report("Импорт данных из базы данных: " + DbConnectionStringBuilder.Parse(fromLocation).ToString("MP"));

                IRepositoryManager repositoryManager = RepositoryManagerFactory.Create(location);
                // For a database source, the target's manager pulls the data from fromLocation, so
                // the work runs on the target's provider.
                repositoryManager.Import(fromLocation);
            }

            if (progress != null)
                progress.Report("Импорт завершён: " + DateTime.Now.ToString("dd-MM-yy_HH-mm-ss"));
        }

        /// <summary>
        /// Производит экспорт из раздела.
        /// </summary>
        /// <param name="location">Расположение раздела.</param>
        /// <param name="toLocation">Расположение приёмника.</param>
        /// <param name="progress">Интерфейс для информирования о ходе выполнения операции.</param>
        public void ExportRepository(RepositoryLocation location, RepositoryLocation toLocation, IProgress<string> progress)
        {
            if (location is null)
                throw new ArgumentNullException(nameof(location));

            if (progress != null)
            {
                progress.Report("Экспорт запущен: " + DateTime.Now.ToString("dd-MM-yy_HH-mm-ss"));
                progress.Report("Строка соединения с базой данных: " + DbConnectionStringBuilder.Parse(location).ToString("MP"));
            }

            // Mirrors the import branch: a "file" target means toLocation.Parameters is the
            // archive path.
            if (toLocation.Provider == "file")
            {
                if (progress != null)
                    progress.Report("Экспорт данных в файл: " + toLocation.Parameters);

                // The schema uses the source location's provider, since here the data is read from
                // that database.
                SqlDatabaseIntermediateSchema intermediateSchema = new SqlDatabaseIntermediateSchema(
                    XDocument.Parse(Assembly.GetExecutingAssembly().GetTextResource(@"Profiles\Repositories\IntermediateSchema.xml")).Root,
                    location.Provider);

                // Writes the source storage's data to the archive file at the given path.
                SqlDatabaseIntermediateArchive.Save(location, toLocation.Parameters, intermediateSchema, progress);
            }
            else
            {
                if(progress != null)
                    progress.Report("Экспорт данных в базу данных: " + DbConnectionStringBuilder.Parse(toLocation).ToString("MP"));

                IRepositoryManager repositoryManager = RepositoryManagerFactory.Create(location);

                // For a database target, the source's manager pushes the data to toLocation, the
                // reverse of the import case.
                repositoryManager.Export(toLocation);
            }

            if (progress != null)
                progress.Report("Экспорт завершён: " + DateTime.Now.ToString("dd-MM-yy_HH-mm-ss"));
        }

        /// <summary>
        /// Returns the WELLETEC_COD_PATH folder, or null or empty if it is not set. Failure is only
        /// logged here, and callers decide whether to throw.
        /// </summary>
        private static string GetCodPath()
        {
            // The machine-level variable is read first, and the process environment is used only
            // when that one is null or empty.
            string codPath = Environment.GetEnvironmentVariable("WELLETEC_COD_PATH", EnvironmentVariableTarget.Machine);
            if (string.IsNullOrEmpty(codPath))
            {
                codPath = Environment.GetEnvironmentVariable("WELLETEC_COD_PATH");
            }

            if (string.IsNullOrEmpty(codPath))
            {
                // Only logs under the "Common" logger and still returns the null or empty value,
                // so each caller must check it.
                LoggerBase.Create("Common").Error("Переменная окружения WELLETEC_COD_PATH не задана.");
            }

            return codPath;
        }

    }
}
