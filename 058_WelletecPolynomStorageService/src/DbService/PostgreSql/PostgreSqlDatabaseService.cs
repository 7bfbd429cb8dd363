using System.Diagnostics;
using Welletec.Polynom.Common;

namespace Welletec.Polynom.StorageService.DbService.PostgreSql
{
    /// <summary>
    /// PostgreSQL server: backup and restore through the server's pg_dump and pg_restore (custom
    /// format), drop through the server's maintenance database.
    /// </summary>
    internal class PostgreSqlDatabaseService : DatabaseService
    {
        public PostgreSqlDatabaseService(DatabaseConfiguration storage)
            : base(storage)
        {
        }

        public override DbmsTypes Type => DbmsTypes.PostgreSql;

        /// <summary>
        /// Runs a PostgreSQL client tool against this server; the password goes through PGPASSWORD.
        /// </summary>
        private void RunTool(string tool, params string[] arguments)
        {
            var info = new ProcessStartInfo(tool) { UseShellExecute = false, RedirectStandardError = true };
            info.ArgumentList.Add("--host=" + DataSource);
            info.ArgumentList.Add("--port=" + Port);
            if (!string.IsNullOrEmpty(AuthorizationInfo?.UserName))
            {
                info.ArgumentList.Add("--username=" + AuthorizationInfo.UserName);
            }
            info.ArgumentList.Add("--no-password");
            foreach (var argument in arguments)
            {
                info.ArgumentList.Add(argument);
            }
            if (!string.IsNullOrEmpty(AuthorizationInfo?.Password))
            {
                info.Environment["PGPASSWORD"] = AuthorizationInfo.Password;
            }
            using var process = Process.Start(info) ?? throw new InvalidOperationException(tool);
            var error = process.StandardError.ReadToEnd();
            process.WaitForExit();
            if (process.ExitCode != 0)
            {
                throw new InvalidOperationException($"{tool}: {error}");
            }
        }

        public override void BackupDatabase(string backupPath)
        {
            CheckBackupPath(backupPath);
            RunTool("pg_dump", "--format=custom", "--file=" + backupPath, "--dbname=" + InitialCatalog);
        }

        public override void RestoreDatabase(string backupFileName)
        {
            var tools = GetDatabaseTools(true);
            if (!tools.IsExistDatabase(InitialCatalog))
            {
                tools.CreateDatabase(InitialCatalog, DataPath, LogPath);
            }
            RunTool("pg_restore", "--no-owner", "--dbname=" + InitialCatalog, backupFileName);
        }

        public override void DropDatabase()
        {
            GetDatabaseTools(true).DropDatabase(InitialCatalog);
        }
    }
}
