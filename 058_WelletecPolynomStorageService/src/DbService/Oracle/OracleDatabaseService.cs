using Welletec.Polynom.Common;

namespace Welletec.Polynom.StorageService.DbService.Oracle
{
    /// <summary>
    /// Oracle: a storage is a schema (user); backup and restore of a schema are done by the
    /// server's Data Pump tools, which this service does not drive.
    /// </summary>
    internal class OracleDatabaseService : DatabaseService
    {
        public OracleDatabaseService(DatabaseConfiguration storage)
            : base(storage)
        {
        }

        public override DbmsTypes Type => DbmsTypes.Oracle;

        public override void BackupDatabase(string backupPath)
        {
            throw new NotSupportedException("Oracle storages are backed up with Data Pump (expdp).");
        }

        public override void RestoreDatabase(string backupFileName)
        {
            throw new NotSupportedException("Oracle storages are restored with Data Pump (impdp).");
        }

        public override void DropDatabase()
        {
            GetDatabaseTools(true).DropDatabase(InitialCatalog);
        }
    }
}
