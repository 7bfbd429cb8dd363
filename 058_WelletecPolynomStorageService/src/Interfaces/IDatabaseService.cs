using Welletec.Polynom.Common;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.StorageService.DbService.Template;
using Welletec.Polynom.Tools;

namespace Welletec.Polynom.StorageService.Interfaces
{
    /// <summary>
    /// Service of one database server and catalog: connection, create (blank or from a template),
    /// backup, restore, copy and drop.
    /// </summary>
    public interface IDatabaseService
    {
        DbmsTypes Type { get; }
        DatabaseConfiguration Storage { get; set; }
        string DataSource { get; set; }
        int Port { get; set; }
        string InitialCatalog { get; set; }
        string SchemaName { get; set; }
        AuthorizationInfo AuthorizationInfo { get; set; }
        string ExtractionPath { get; set; }
        string DataPath { get; set; }
        string LogPath { get; set; }
        bool IsLocalDataSource { get; }

        void BackupDatabase(string backupPath);
        void RestoreDatabase(string backupFileName);
        void DropDatabase();
        string GetDefaultBackupPath();
        string GetDefaultDataPath();
        string GetDefaultLogPath();
        void CheckBackupPath(string extractPath);
        IDatabaseTools GetDatabaseTools(bool defaultDatabase = false);
        bool HaveConnection(bool defaultDatabase = false);
        void TestConnection(bool defaultDatabase = false);
        bool IsAdministrator();
        bool IsAdministrator(string login);
        IEnumerable<string> GetDatabases();
        IEnumerable<LoginInfo> GetLogins();
        List<string> GetDataSources(CancellationToken cancellationToken = default);
        IEnumerable<DatabaseTemplate> GetTemplates(string path = null);
        bool IsCorrectDatabaseName(string name);
        void CheckDatabaseName(string name);
        StorageFactory RecreateBlankDatabase();
        StorageFactory CreateBlankDatabase();
        void CreateDatabaseFromTemplate(string templatePath);
        void CreateDatabaseFromTemplate(DatabaseTemplate template);
        void CreateTemplateFromDatabase(string templatePath, int size);
        void CopyFrom(DatabaseConfiguration storage);
        bool ExistsStorage();
        void Check();
        void TuneDatabase();
        void SetIsolation();
    }
}
