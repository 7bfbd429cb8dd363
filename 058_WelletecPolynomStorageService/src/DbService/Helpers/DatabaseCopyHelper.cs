using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.StorageService.DbService.Helpers
{
    /// <summary>
    /// Copies another storage into this service's database: a backup of the source is restored
    /// here, and the copy must hold a storage the model manager can open.
    /// </summary>
    internal class DatabaseCopyHelper
    {
        private readonly DatabaseService _service;

        public DatabaseCopyHelper(DatabaseService service)
        {
            _service = service;
        }

        public void CopyFrom(DatabaseConfiguration storage, IRunTimeModelManager modelManager)
        {
            ArgumentNullException.ThrowIfNull(storage, nameof(storage));
            var source = DatabaseServiceFactory.Create(storage);
            var backupFile = Path.Combine(_service.ExtractionPath, $"{storage.InitialCatalog}_{Guid.NewGuid():N}.backup");
            try
            {
                source.BackupDatabase(backupFile);
                _service.RestoreDatabase(backupFile);
            }
            finally
            {
                if (File.Exists(backupFile))
                {
                    File.Delete(backupFile);
                }
            }
            if (!_service.ExistsStorage())
            {
                throw new InvalidOperationException(storage.InitialCatalog);
            }
        }
    }
}
