/*
 * Provides static entry points for opening an object space and for creating, filling, reading and
 * dropping a storage. Create builds the space with a concurrency manager for the driver, enters
 * administration mode if asked, opens the space and only then registers it with that manager; if
 * any of this fails, the space is disposed before the exception is rethrown. The storage methods
 * delegate to StorageFactory. DropStorage removes the schema of a non-empty database and refuses
 * when active sessions exist, unless forced.
 */
using System;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Concurrency;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Tools.Log;


namespace Welletec.Polynom.Engine
{
    /// <summary>
    ///     Object space factory.
    /// </summary>
    public static class ObjectSpaceFactory
    {
        /// <summary>
        ///     Creates ObjectSpace based on connection information
        /// </summary>
        /// <param name="driver">DataBase driver.</param>
        /// <param name="sessionInfo">Session info.</param>
        /// <param name="modelManager">Менеджер модельной информации на сессию.</param>
        /// <param name="objectIdGenerator">Генератор Id объектов.</param>
        /// <param name="isAdministrationSession">Признак того, что сессия - сессия администратора.</param>
        /// <returns>Creates object space.</returns>
        public static IObjectSpace Create(IDriver driver, SessionInfo sessionInfo, IRunTimeModelManager modelManager, IObjectIdGenerator objectIdGenerator, bool isAdministrationSession = false)
        {
            // The concurrency manager comes from the driver and model manager before the space
            // exists, and the space receives it through its constructor.
            var concurrencyManager = ConcurrencyManagerFactory.Create(driver, modelManager);

            var objectSpace = new ObjectSpace(driver, modelManager, concurrencyManager, sessionInfo, objectIdGenerator);
            try
            {
                // Administration mode is entered before Open, so the version check and
                // registration already run inside the administration session.
                if (isAdministrationSession)
                    objectSpace.BeginAdministrationSession();
                objectSpace.Open();
                // Registration is the last step, so a space that failed to open is never added to
                // the concurrency manager.
                concurrencyManager.Add(objectSpace);
            }
            catch (Exception)
            {
                // Disposing here releases any managers that were created lazily during the failed
                // steps.
                objectSpace.Dispose();
                throw;
            }
            return objectSpace;
        }


        /// <summary>
        ///     Создает хранилище
        /// </summary>
        public static StorageFactory CreateStorage(IDriver driver, IRunTimeModelManager modelManager)
        {
            // Create builds every table and then also runs PostCreate, so the returned factory
            // belongs to a fully filled storage.
            var storageFactory = new StorageFactory(driver, modelManager);
            storageFactory.Create();
            return storageFactory;
        }

        /// <summary>
        ///     Gets storage info
        /// </summary>
        public static StorageInfo GetStorageInfo(IDriver driver)
        {
            return StorageFactory.GetStorageInfo(driver);
        }

        /// <summary>
        ///     Fills created storage.
        /// </summary>
        public static void StartingFillingStorage(IDriver driver, IRunTimeModelManager modelManager)
        {
            // Only runs PostCreate, which writes storage info and deploys model objects; the
            // tables must already exist.
            var storageFactory = new StorageFactory(driver, modelManager);
            storageFactory.PostCreate();
        }

        /// <summary>
        ///     DropStorage.
        /// </summary>
        /// <param name="driver">DataBase driver.</param>
        /// <param name="force">Если true - удаляется всегда.</param>
        public static void DropStorage(IDriver driver, bool force = false)
        {
            if (driver == null)
                throw new ArgumentNullException(nameof(driver));

            // A database the tools report as empty is left untouched and no exception is raised.
            var repository = DatabaseToolsFactory.Create(driver);
            if (!repository.IsEmpty)
            {
                try
                {
                    if (force)
                    {
                        repository.DropSchema(repository.SchemaName);
                    }
                    else
                    {
                        // Without force, any active session recorded in the storage blocks the
                        // drop with a DropStorageException.
                        var ssrepo = new SessionInfoRepository(driver);
                        var res = ssrepo.GetActiveSessions();
                        if (res.Count > 0)
                            throw new DropStorageException();
                        repository.DropSchema(repository.SchemaName);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Current.Error(ex);
                    if (ex is DropStorageException)
                        throw;
                    // Any other failure is logged and the schema drop is tried once more from the
                    // catch block; if that attempt fails, the exception propagates.
                    repository.DropSchema(repository.SchemaName);
                }
            }
        }
    }
}
