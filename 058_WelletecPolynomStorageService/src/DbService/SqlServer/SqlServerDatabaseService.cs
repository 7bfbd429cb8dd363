using System.Data;
using Welletec.Polynom.Common;

namespace Welletec.Polynom.StorageService.DbService.SqlServer
{
    /// <summary>
    /// Microsoft SQL Server: backup and restore with the server's BACKUP/RESTORE DATABASE.
    /// </summary>
    internal class SqlServerDatabaseService : DatabaseService
    {
        public SqlServerDatabaseService(DatabaseConfiguration storage)
            : base(storage)
        {
        }

        public override DbmsTypes Type => DbmsTypes.SqlServer;

        /// <summary>
        /// Runs one statement on the server's master database with the database name and file as
        /// parameters.
        /// </summary>
        private void ExecuteOnServer(string commandText, string file)
        {
            var driver = GetDatabaseTools(true).Driver;
            using var connection = driver.CreateConnection();
            driver.OpenConnection(connection);
            try
            {
                using var command = driver.CreateCommand(connection, commandText);
                command.CommandTimeout = 0;
                driver.CreateParameter(command, "@name", DbType.String, InitialCatalog);
                driver.CreateParameter(command, "@file", DbType.String, file);
                command.ExecuteNonQuery();
            }
            finally
            {
                driver.CloseConnection(connection);
            }
        }

        public override void BackupDatabase(string backupPath)
        {
            CheckBackupPath(backupPath);
            ExecuteOnServer("BACKUP DATABASE @name TO DISK = @file WITH INIT", backupPath);
        }

        public override void RestoreDatabase(string backupFileName)
        {
            ExecuteOnServer("RESTORE DATABASE @name FROM DISK = @file WITH REPLACE", backupFileName);
        }

        public override void DropDatabase()
        {
            GetDatabaseTools(true).DropDatabase(InitialCatalog);
        }

    }
}
