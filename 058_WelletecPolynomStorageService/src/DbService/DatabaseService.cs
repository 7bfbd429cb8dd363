/*
 * Wraps one database server and one database described by a DatabaseConfiguration. It offers
 * provider-neutral operations: checking names and connections, creating blank or template-based
 * databases, listing databases and logins, and copying. Subclasses supply backup, restore and
 * drop, plus the optional isolation hook and default paths, and the base class drives them. For
 * example, creating from a template runs the checks, unzips the archive, calls the subclass
 * restore, then runs the isolation and index-tuning hooks. Every wrapper property reads and writes
 * the Storage object directly. Server-level queries go through a copy of the settings whose
 * database name is empty.
 */
using Welletec.Polynom.Common;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Engine.Orm.DbTools;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.StorageService.DbService.Helpers;
using Welletec.Polynom.StorageService.DbService.Template;
using Welletec.Polynom.StorageService.Interfaces;
using Welletec.Polynom.StorageService.Resources;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Tools.Log;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Environment = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.StorageService.DbService
{
    /// <summary>
    /// Обертка для текущего сервера баз данных
    /// </summary>
    internal abstract class DatabaseService : IDatabaseService
    {
        /// <summary>
        /// Matches a name whose first character is a digit. "1db" is caught, "db1" is not.
        /// </summary>
        protected const string NotBeginNumbersPattern = @"^\d";
        protected const string OnlyLettersNumbersPattern = @"^[\w+\s+]+|\$|@|";
        protected const string ForbiddenSymbol = @"\.";
        /// <summary>
        /// Stays null until the ExtractionPath getter fills it with the default backup folder.
        /// Check(template) may later replace it with a temp folder.
        /// </summary>
        private string _extractionPath;
        /// <summary>
        /// When empty, the DataPath getter computes a default on every read instead of storing one.
        /// </summary>
        private string _dataPath;
        private string _logPath;

        /// <summary>
        /// Matches the whole name only when it uses ASCII letters, digits, underscore, dot or
        /// hyphen. "my_db-1.test" passes, while "my db" fails. The 100 ms timeout makes a slow
        /// match throw RegexMatchTimeoutException instead of blocking. The instance is static and
        /// compiled, so all services share it.
        /// </summary>
        static readonly Regex InitialCatalogRegex = new Regex(
                "^[a-zA-Z0-9_.-]+$",
                RegexOptions.IgnoreCase | RegexOptions.Compiled
                | RegexOptions.Singleline, TimeSpan.FromMilliseconds(100));

        /// <summary>
        /// Тип СУБД
        /// </summary>
        public abstract DbmsTypes Type { get; }

        /// <summary>
        /// Built once in the constructor and handed this service, so the helper works through the
        /// same Storage and path properties.
        /// </summary>
        private DatabaseTemplateHelper TemplateHelper { get; }

        private DatabaseCopyHelper CloneHelper { get; }

        /// <summary>
        /// The settings object that every wrapper property below reads and writes. Assigning a new
        /// one redirects all later calls, including those made by the helpers.
        /// </summary>
        public DatabaseConfiguration Storage { get; set; }

        /// <summary>
        /// Путь к источнику данных
        /// </summary>
        public string DataSource
        {
            // Changing DataSource also changes IsLocalDataSource and the host that CheckBackupPath
            // compares against.
            get => Storage.DataSource;
            set => Storage.DataSource = value;
        }

        /// <summary>
        /// Порт источника данных
        /// </summary>
        public int Port
        {
            get => Storage.Port;
            set => Storage.Port = value;
        }

        /// <summary>
        /// Имя базы данных
        /// </summary>
        public string InitialCatalog
        {
            get => Storage.InitialCatalog;
            set
            {
                // Equal values leave Storage untouched. Otherwise the value is stored as given.
                if (value.Equals(Storage.InitialCatalog)) return;
                if (string.IsNullOrEmpty(value))
                {
                    Storage.InitialCatalog = string.Empty;
                }
                Storage.InitialCatalog = value;
            }
        }
        public string SchemaName
        {
            get => Storage.SchemaName;
            set 
            {
                if (value.Equals(Storage.SchemaName)) 
                    return;
                if (string.IsNullOrEmpty(value))
                {
                    Storage.SchemaName = string.Empty;
                }
                Storage.SchemaName = value;
            }
        }

        public AuthorizationInfo AuthorizationInfo
        {
            // The user name here is what the parameterless IsAdministrator checks, and these
            // credentials go into every driver built by GetDatabaseTools.
            get => Storage.AuthorizationInfo;
            set => Storage.AuthorizationInfo = value;
        }

        /// <summary>
        /// Путь для извлечения архива с шаблоном базы данных
        /// </summary>
        public string ExtractionPath
        {
            get
            {
                // The default is computed only on the first read and then kept. That read creates
                // the Backup folder under Environment.DataPath through GetDefaultBackupPath.
                if (string.IsNullOrEmpty(_extractionPath))
                {
                    _extractionPath = GetDefaultBackupPath();
                }
                return _extractionPath;
            }

            set
            {
                _extractionPath = value;
            }
        }


        /// <summary>
        /// Путь для файлов базы данных
        /// </summary>
        public string DataPath
        {
            get
            {
                // Unlike ExtractionPath, the default is not stored, so an override of
                // GetDefaultDataPath is asked again on every read. The base default is empty, and
                // that is what CreateBlankDatabase passes on when nothing was set.
                if (string.IsNullOrEmpty(_dataPath))
                {
                    return GetDefaultDataPath();
                }
                return _dataPath;
            }

            set
            {
                _dataPath = value;
            }
        }

        /// <summary>
        /// Путь для лога используемого префиксом.
        /// </summary>
        public string LogPath
        {
            get
            {
                // Same pattern as DataPath: an unset log path is taken from GetDefaultLogPath on
                // every read.
                if (string.IsNullOrEmpty(_logPath))
                {
                    return GetDefaultLogPath();
                }
                return _logPath;
            }

            set
            {
                _logPath = value;
            }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        protected DatabaseService(DatabaseConfiguration storage)
        {
            // The wrapper properties and GetDatabaseTools all dereference Storage, so a non-null
            // configuration is required here.
            Storage = storage;

            TemplateHelper = new DatabaseTemplateHelper(this);
            CloneHelper = new DatabaseCopyHelper(this);
        }

        /// <summary>
        /// Бэкап базы данных
        /// </summary>
        /// <param name="backupPath">Путь сохранения бэкапа</param>
        public abstract void BackupDatabase(string backupPath);

        /// <summary>
        /// Восстановление базы данных
        /// </summary>
        /// <param name="backupFileName">Имя бэкапа с полным путем</param>
        public abstract void RestoreDatabase(string backupFileName);

        /// <summary>
        /// Удалить базу данных
        /// </summary>
        public abstract void DropDatabase();

        /// <summary>
        /// Получить путь для бэкапа по умолчанию
        /// </summary>
        public virtual string GetDefaultBackupPath()
        {
            // Virtual, so a provider can choose another folder. The base returns a "Backup" folder
            // under Environment.DataPath, made sure to exist by EnsureDirectory.
            return Environment.EnsureDirectory(Path.Combine(Environment.DataPath, "Backup"), true);
        }


        public virtual string GetDefaultDataPath()
        {
            return string.Empty;
        }
        public virtual string GetDefaultLogPath()
        {
            return string.Empty;
        }

        /// <summary>
        /// Проверить путь сохранения бэкапа
        /// </summary>
        /// <param name="extractPath">Путь сохранения бэкапа</param>
        public void CheckBackupPath(string extractPath)
        {
            // For a local server, this emptiness test is the only check made.
            if (string.IsNullOrEmpty(extractPath))
            {
                throw new ArgumentException(ErrorStrings.EmptyExtractionPath);
            }

            if (!IsLocalDataSource)
            {
                // The server host is taken from DataSource. It is used both for the comparison
                // below and in every error message.
                var hostname = SystemTools.GetHostName(DataSource);
                Uri path;
                try
                {
                    // A path that Uri cannot parse is reported with the same network-path error as
                    // a path on the wrong host.
                    path = new Uri(extractPath);
                }
                catch
                {
                    throw new Exception(string.Format(ErrorStrings.LocationNetworkPath, hostname));
                }
                // For a remote server the path must be a UNC share on that same server. With
                // DataSource "db01", "\\db01\share" passes, while "\\other\share" and "D:\backup"
                // are rejected. Both hosts go through GetHostName before they are compared.
                if (path.IsUnc)
                {
                    var pathHostname = SystemTools.GetHostName(path.Host);
                    if (!hostname.Equals(pathHostname))
                        throw new Exception(string.Format(ErrorStrings.LocationNetworkPath, hostname));
                }
                else
                {
                    throw new Exception(string.Format(ErrorStrings.LocationNetworkPath, hostname));
                }
            }
        }

        /// <summary>
        /// Обертка для текущей конфигурации
        /// </summary>
        /// <param name="defaultDatabase">Cистемная база данных сервера</param>
        public IDatabaseTools GetDatabaseTools(bool defaultDatabase = false)
        => DatabaseToolsFactory.Create(DatabaseServiceFactory.CreateDriver(new DatabaseConfiguration
        {
            AuthorizationInfo = Storage.AuthorizationInfo,
            DataSource = Storage.DataSource,
            InitialCatalog = defaultDatabase ? string.Empty : Storage.InitialCatalog,
            Name = Storage.Name,
            Port = Storage.Port,
            ProviderType = Storage.ProviderType,
            SchemaName = Storage.SchemaName
        }));

        /// <summary>
        /// Проверка соединения с севером БД.
        /// </summary>
        /// <param name="defaultDatabase">Системная база данных сервера</param>
        /// <returns>true - если соединение установленно; false - в противном случае</returns>
        public bool HaveConnection(bool defaultDatabase = false)
        {
            // Returns the tools' answer as a bool. TestConnection is the variant that throws.
            var tools = GetDatabaseTools(defaultDatabase);
            return tools.HaveConnection();
        }

        /// <summary>
        /// Проверка соединения с севером БД на корректность.
        /// </summary>
        /// <param name="defaultDatabase">Системная база данных сервера</param>
        /// <exception cref="Exception">Не удалось подключиться к серверу БД...</exception>
        public void TestConnection(bool defaultDatabase = false)
        {
            try
            {
                var tools = GetDatabaseTools(defaultDatabase);
                tools.TestConnection();
            }
            catch (Exception e)
            {
                // The error is logged, then rethrown with "throw;" so callers still see the
                // original exception and stack.
                Logger.Current.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Локальный сервер
        /// </summary>
        public bool IsLocalDataSource => SystemTools.TestLocalHostname(SystemTools.GetHostName(DataSource));

        /// <summary>
        /// Имеет ли пользователь права администратора
        /// </summary>
        public bool IsAdministrator() => IsAdministrator(AuthorizationInfo.UserName);
        /// <summary>
        /// Admin rights are a server-level question, so the system-database connection is used.
        /// </summary>
        public bool IsAdministrator(string login) => GetDatabaseTools(true).IsServerAdministrator(login);

        /// <summary>
        /// Lists databases through the system-database connection, since the configured database
        /// may not exist yet.
        /// </summary>
        public IEnumerable<string> GetDatabases() =>
            GetDatabaseTools(true).GetDatabases();

        /// <summary>
        /// Iterator method: the tools are built and logins queried only when enumeration starts,
        /// and again for each new enumeration. Disabled logins are skipped.
        /// </summary>
        public IEnumerable<LoginInfo> GetLogins()
        {
            var tools = GetDatabaseTools(true);
            var logins = tools.GetLogins();
            foreach (var login in logins.Where(item => !item.IsDisabled))
            {
                yield return login;
            }
        }

        /// <summary>
        /// Virtual; the base returns a new empty list and does not use the token.
        /// </summary>
        public virtual List<string> GetDataSources(CancellationToken cancellationToken = default)
        {
            return new List<string>();
        }

        /// <summary>
        /// Получить список шаблонов
        /// </summary>
        /// <param name="path">Полный путь к шаблонам. Если путь пустой то берётся значение по умолчанию.</param>
        /// <returns>Список шаблонов</returns>
        public virtual IEnumerable<DatabaseTemplate> GetTemplates(string path = null)
        {
            // A null or empty path lets the template helper fall back to its default location.
            return TemplateHelper.GetTemplates(path);
        }

        /// <summary>
        /// Runs the same tests in the same order as CheckDatabaseName, but returns false where that
        /// method throws. The two must be changed together.
        /// </summary>
        public bool IsCorrectDatabaseName(string name)
        {
            if (string.IsNullOrEmpty(name)) return false;

            if (Regex.IsMatch(name, NotBeginNumbersPattern)) return false;

            if (!Regex.IsMatch(name, OnlyLettersNumbersPattern)) return false;
            // Final strict test. For example "Sales_2024" returns true and "Sales 2024" returns
            // false.
            if (!InitialCatalogRegex.IsMatch(name))
            {
                return false;
            }

            return true;
        }

        public void CheckDatabaseName(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException(Engine.Orm.Resources.ErrorStrings.EmptyDatabase);

            // Each rule throws its own message, so the caller can tell which rule the name broke.
            if (Regex.IsMatch(name, NotBeginNumbersPattern))
                throw new ArgumentException(ErrorStrings.DatabaseNameBeginWithNumber);

            if (!Regex.IsMatch(name, OnlyLettersNumbersPattern))
                throw new ArgumentException(ErrorStrings.InvalidDatabaseName);

            if (!InitialCatalogRegex.IsMatch(name))
            {
                throw new ArgumentException(ErrorStrings.InvalidInitialCatalogName);
            }
        }

        /// <summary>
        /// Keeps the database and clears it. It connects to the configured database, drops the
        /// schema reported by the tools only when the database is not empty, then rebuilds the
        /// storage structure.
        /// </summary>
        public StorageFactory RecreateBlankDatabase()
        {
            var tools = GetDatabaseTools();
            // Схема может быть пустой при новом проекте.
            if (!tools.IsEmpty)
            {
                tools.DropSchema(tools.SchemaName);
            }

            return CreateStorage();
        }

        /// <summary>
        /// Создать новую пустую базу данных и заполнить её основной структурой БД
        /// </summary>
        public virtual StorageFactory CreateBlankDatabase()
        {
            // Stops before anything is created if the name is invalid or a database with that name
            // already exists.
            Check();

            // The target database does not exist yet, so it is created through the system-database
            // connection. CreateStorage then connects to the new database itself.
            GetDatabaseTools(true).CreateDatabase(InitialCatalog, DataPath, LogPath);

            return CreateStorage();
        }

        /// <summary>
        /// Создать базу данных на основе шаблона
        /// </summary>
        /// <param name="templatePath">Полный путь к шаблону(архиву)</param>
        public void CreateDatabaseFromTemplate(string templatePath)
        {
            // Loads the template description from the archive path through the helper, then
            // follows the same path as a caller that already holds a template.
            var template = TemplateHelper.GetTemplate(templatePath);
            CreateDatabaseFromTemplate(template);
        }

        /// <summary>
        /// Создать базу данных на основе шаблона
        /// </summary>
        /// <param name="template">Шаблон</param>
        public void CreateDatabaseFromTemplate(DatabaseTemplate template)
        {
            try
            {
                // Check(template) can switch ExtractionPath to a temp folder, so every read of
                // ExtractionPath below comes after it.
                Check(template); //Проверка перед созданием БД  

                // Declared outside the inner try so the finally block can delete the extracted
                // file even when restore or tuning throws. It stays null if extraction fails, and
                // then nothing is deleted.
                string backupFileName = null;
                try
                {
                    string fileName = Path.Combine(ExtractionPath, template.Name);
                    if (File.Exists(fileName))
                    {
                        //Удаляем файл, если он уже был распакован
                        FileSystemTools.DeleteFile(fileName);
                    }

                    // An archive that yields no files stops here, before any restore is tried.
                    var files = ZipTools.ExtractZipArchive(template.Path, ExtractionPath);
                    if (files.Count == 0)
                    {
                        throw new ArgumentNullException(ErrorStrings.RestoreFileDatabase);
                    }

                    // Only the first extracted file is restored and later deleted.
                    backupFileName = files.First();

                    var backup = Path.Combine(ExtractionPath, backupFileName);
                    // The restore is provider-specific and implemented by the subclass.
                    RestoreDatabase(backup);

                    SetIsolation(); //REad_Commited_Snapshot
                    // Indexes are rebuilt only after the restore and the isolation setting have
                    // both run.
                    TuneDatabase();
                }
                finally
                {
                    if (!string.IsNullOrEmpty(backupFileName))
                    {
                        FileSystemTools.DeleteFile(Path.Combine(ExtractionPath, backupFileName));
                    }
                } 
            }
            catch (Exception e)
            {
                // Errors from any stage, checks included, are logged once here and rethrown.
                Logger.Current.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Создать шаблон на основе текущей базы данных
        /// </summary>
        /// <param name="templatePath">Полный путь к шаблону(бэкапу)</param>
        /// <param name="size">Размер базы данных</param>
        public void CreateTemplateFromDatabase(string templatePath, int size)
        {
            // The database size is passed to the template helper unchanged.
            TemplateHelper.CreateTemplateFromDatabase(templatePath, size);
        }

        /// <summary>
        /// Создать копию текущей базы данных
        /// </summary>
        public void CopyFrom(DatabaseConfiguration storage)
        {
            try
            {
                // Each copy gets a newly built full model manager.
                CloneHelper.CopyFrom(storage, DatabaseServiceFactory.CreateFullModelManager());
            }
            catch (Exception e)
            {
                Logger.Current.Error(e);
                throw;
            }
        }


        public bool ExistsStorage()
        {
            try
            {
                // Reading the storage info through the configured database's driver counts as
                // proof. Any exception, including a failed connection, gives false, so false does
                // not separate a missing storage from an unreachable server.
                ObjectSpaceFactory.GetStorageInfo(GetDatabaseTools().Driver);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Проверить наличие свободного места для выгрузки БД
        /// </summary>
        /// <param name="template">Шаблон</param>
        private void CheckFreeSpace(DatabaseTemplate template)
        {
            var path = new Uri(ExtractionPath);

            // Пропускаем проверки если выбран путь на сервере.
            // Так как в модуле StorageService осуществляется работа с путями относительно локального компьютера.
            if (!path.IsUnc)
            {
                var freeSpace = FileSystemTools.GetDiskFreeSpace(ExtractionPath);

                // The required size comes from ZipTools for the archive, given the archive's
                // folder. For example, 5 GB free against 8 GB required throws NoDiskSpace.
                var requiredSpace = ZipTools.GetArchivedFilesSize(template.Path, GetPathToFolderTemplate(template.Path));

                if (freeSpace < requiredSpace)
                {
                    throw new Exception(ErrorStrings.NoDiskSpace);
                }
            }
        }

        /// <summary>
        /// Virtual, so providers can add checks. The base validates the name first, then asks the
        /// server whether the database already exists.
        /// </summary>
        public virtual void Check()
        {
            CheckDatabaseName(InitialCatalog);

            var tools = GetDatabaseTools(true);
            if (tools.IsExistDatabase(InitialCatalog))
            {
                throw new ArgumentException(string.Format(ErrorStrings.DatabaseExists, InitialCatalog));
            }
        }

        private string GetPathToFolderTemplate(string path)
        {
            // Only backslashes are treated as separators. "C:\Templates\base.zip" gives
            // "C:\Templates\", and a path with no backslash is returned whole.
            var slashIndex = path.LastIndexOf('\\');
            if (slashIndex < 0) return path;
            return path[..(slashIndex + 1)];
        }

        /// <summary>
        /// Проверить возможность записи по указанному пути
        /// </summary>
        /// <param name="path">путь для проверки</param>
        /// <returns>true - если удалось записать файл; false - в противном случае</returns>
        private bool TryAccessPath(string path)
        {
            try
            {
                // Writes and then deletes an empty probe file. Any failure, such as a missing
                // folder or denied access, turns into false.
                var tmp = Path.Combine(path, "accsess.txt");
                File.CreateText(tmp).Dispose();
                File.Delete(tmp);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void Check(DatabaseTemplate template)
        {
            // Order of checks: database name and existence, template, extraction path access, then
            // free space. A failure stops the later checks.
            Check();
            if (template == null)
            {
                throw new ArgumentNullException(ErrorStrings.TemplateNotSelected);
            }

            // Проверка доступа к Backup 
            if (string.IsNullOrEmpty(ExtractionPath))
            {
                throw new ArgumentException(ErrorStrings.EmptyExtractionPath);
            }
            // An unwritable path is replaced with a Backup folder under the temp directory.
            // Extraction, restore and cleanup then use that folder. The error names the original
            // path only when the fallback is not writable either.
            if (!TryAccessPath(ExtractionPath))
            {
                var backup = Environment.EnsureDirectory(Path.Combine(Environment.TempDirectory, "Backup"), true);
                if (TryAccessPath(backup))
                {
                    ExtractionPath = backup;
                }
                else
                {
                    throw new ArgumentException(string.Format(ErrorStrings.AccsessDeniedExtractionPath, ExtractionPath));
                }
            }
            // Free space is checked on whichever path was finally chosen above.
            CheckFreeSpace(template);
        }

        protected StorageFactory CreateStorage()
        {
            try
            {
                // Uses a driver for the configured database, not the system one, and a newly built
                // full model manager. Errors are logged and rethrown.
                return ObjectSpaceFactory.CreateStorage(DatabaseServiceFactory.CreateDriver(Storage), DatabaseServiceFactory.CreateFullModelManager());
            }
            catch (Exception e)
            {
                Logger.Current.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Перестроить индексы и статистику
        /// </summary>
        public virtual void TuneDatabase()
        {
            // Пересоздать индексы
            var tools = DatabaseServiceFactory.CreateDatabaseTools(Storage);
            // Virtual. The base builds tools for the configured database from Storage and rebuilds
            // all of its indexes.
            tools.RebuildAllIndexes();
        }

        /// <summary>
        /// Работа транзакции на уровне истории изменений = READ_COMMITTED_SNAPSHOT 
        /// </summary>
        public virtual void SetIsolation()
        {
        }
    }
}
