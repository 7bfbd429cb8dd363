/*
 * Creates, indexes and drops the tables of a storage through one builder per area: generators,
 * core objects, access control, update packages, storage info, sessions and sequences, all sharing
 * one driver. Create runs each builder in a fixed order and then PostCreate. PostCreate writes the
 * storage info record and deploys model objects through a temporary administrative object space in
 * write and exclusive mode. GetStorageInfo reads that record back, and ObjectSpace compares its
 * version and creation date to detect a replaced storage.
 */
using System;
using System.Linq;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Concurrency.Generators;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Core.AccessControl;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Core.RunTimeInfo;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Storage;
using Welletec.Polynom.Tools.Log;
using Welletec.Polynom.Engine.Sequences;
using EnvironmentContext = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.Engine
{
    /// <summary>
    /// The storage factory.
    /// </summary>
    public class StorageFactory
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="driver">Driver.</param>
        /// <param name="modelManager">Менеджер модельной информации на сессию.</param>
        public StorageFactory(IDriver driver, IRunTimeModelManager modelManager)
        {
            Driver = driver;
            ModelManager = modelManager;
            // Every builder is created up front for the same driver; only the core object builder
            // also gets the model manager.
            GeneratorsBuilder = new GeneratorsStorageBuilder(driver);
            CoreObjectBuilder = new CoreObjectStorageBuilder(driver, modelManager);
            AccessControlBuilder = new AccessControlStorageBuilder(driver);
            UpdatePackageBuilder = new UpdatePackageStorageBuilder(driver);
            StorageInfoBuilder = new StorageInfoStorageBuilder(driver);
            SessionInfoBuilder = new SessionInfoStorageBuilder(driver);
            SequencesBuilder = new SequencesStorageBuilder(driver);
        }

        private IDriver Driver { get; }

        private IRunTimeModelManager ModelManager { get; }

        #region Builders
        /// <summary>
        /// Builder для генераторов.
        /// </summary>
        public GeneratorsStorageBuilder GeneratorsBuilder { get; }

        /// <summary>
        /// Builder для core-объектов.
        /// </summary>
        public CoreObjectStorageBuilder CoreObjectBuilder { get; }

        /// <summary>
        /// Builder для AC.
        /// </summary>
        public AccessControlStorageBuilder AccessControlBuilder { get; }

        /// <summary>
        /// Builder для UpdatePackage.
        /// </summary>
        public UpdatePackageStorageBuilder UpdatePackageBuilder { get; }

        /// <summary>
        /// Builder для хранилищной инфы.
        /// </summary>
        public StorageInfoStorageBuilder StorageInfoBuilder { get; }

        /// <summary>
        /// Builder для сессий.
        /// </summary>
        public SessionInfoStorageBuilder SessionInfoBuilder { get; }

        /// <summary>
        /// Builder для последовательностей.
        /// </summary>
        public SequencesStorageBuilder SequencesBuilder { get; }

        #endregion

        /// <summary>
        /// The creation time here is the local DateTime.Now, and the version comes from the
        /// environment; CheckDisconnected later compares exactly this pair.
        /// </summary>
        private void WriteStorageInfo()
        {
            using (var repo = StorageInfoFactory.Create(Driver))
            {
                var storageInfo = new StorageInfo(DateTime.Now, EnvironmentContext.StorageVersion)
                {
                    ProviderType = Driver.ProviderType.ToString(),
                    DataSource = Driver.DataSource,
                    InitialCatalog = Driver.InitialCatalog
                };
                repo.Insert(storageInfo);
            }
        }

        /// <summary>
        /// Возвращает информацию о хранилище
        /// </summary>
        public static StorageInfo GetStorageInfo(IDriver driver)
        {
            using (var repo = StorageInfoFactory.Create(driver))
            {
                return repo.Get();
            }
        }

        private void CreateModelObjects()
        {
            // The temporary session uses write mode under the current process name, with the
            // driver's user id as its user name.
            var sessionInfo = SessionInfoFactory.Create(ConcurrencyMode.Write, EnvironmentContext.ProcessName);
            sessionInfo.UserName = Driver.UserId;
            // The space is opened as an administration session and disposed when deployment ends,
            // which also disposes the managers it created.
            using (var tmpObjectSpace = ObjectSpaceFactory.Create(Driver, sessionInfo, ModelManager,
                    new ObjectIdGenerator(), true))
            {
                // Exclusive mode also puts the sequence manager into exclusive mode, as
                // ObjectSpace.BeginExclusiveMode shows.
                tmpObjectSpace.BeginExclusiveMode();

                // All model deploy methods share one transaction, so they commit together; each is
                // invoked with a null target and the core object manager as its only argument, and
                // models without one are skipped.
                using (var transaction = tmpObjectSpace.BeginTransaction())
                {
                    foreach (var m in tmpObjectSpace.CoreObjectManager.ModelManager.Models)
                    {
                        m.DeployMethod?.Invoke(null, new object[] { tmpObjectSpace.CoreObjectManager });
                    }

                    transaction.Commit();
                }

                // Each deployer commits in its own transaction, so when a later deployer fails,
                // the commits of earlier deployers remain.
                foreach (var deployer in tmpObjectSpace.CoreObjectManager.ModelManager.Deployers.Cast<IDeployer>())
                {
                    using (var transaction = tmpObjectSpace.BeginTransaction())
                    {
                        deployer.Deploy(tmpObjectSpace.CoreObjectManager);
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Генерация хеша по совокупности хешей таблиц
        /// </summary>
        public Guid GenerateStorageHash()
        {
            // Delegates to the core object builder, which computes the hash from the table hashes.
            return CoreObjectBuilder.GenerateStorageHash();
        }

        #region Builder wrappers
        /// <summary>
        /// Дописывает необходимое после создания хранилища.
        /// </summary>
        public void PostCreate()
        {
            // The storage info record is written before the model objects are deployed through a
            // new object space.
            WriteStorageInfo();
            CreateModelObjects();
        }

        /// <summary>
        /// Создаёт хранилище.
        /// </summary>
        public void Create()
        {
            try
            {
                // Generators are created first, and PostCreate runs only after all seven builders
                // have created their tables.
                GeneratorsBuilder.Create();
                CoreObjectBuilder.Create();
                AccessControlBuilder.Create();
                StorageInfoBuilder.Create();
                SessionInfoBuilder.Create();
                UpdatePackageBuilder.Create();
                SequencesBuilder.Create();
                PostCreate();
            }
            catch (Exception exception)
            {
                // Any failure from a builder or PostCreate is logged and rethrown; tables created
                // before the failure are not removed.
                Logger.Current.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Создаёт индексы для хранилища
        /// </summary>
        public void CreateIndexes()
        {
            // Indexes are created for every builder except the generators builder, and DropIndexes
            // below covers the same six in the same order.
            CoreObjectBuilder.CreateIndexes();
            AccessControlBuilder.CreateIndexes();
            UpdatePackageBuilder.CreateIndexes();
            StorageInfoBuilder.CreateIndexes();
            SessionInfoBuilder.CreateIndexes();
            SequencesBuilder.CreateIndexes();
        }

        /// <summary>
        /// Удаляет индексы в хранилище
        /// </summary>
        public void DropIndexes()
        {
            CoreObjectBuilder.DropIndexes();
            AccessControlBuilder.DropIndexes();
            UpdatePackageBuilder.DropIndexes();
            StorageInfoBuilder.DropIndexes();
            SessionInfoBuilder.DropIndexes();
            SequencesBuilder.DropIndexes();
        }

        /// <summary>
        /// Удаляет таблицы.
        /// </summary>
        public void Drop()
        {
            // Drop removes the generators last, while Create builds them first; every other
            // builder is dropped in the index order.
            CoreObjectBuilder.Drop();
            AccessControlBuilder.Drop();
            UpdatePackageBuilder.Drop();
            StorageInfoBuilder.Drop();
            SessionInfoBuilder.Drop();
            SequencesBuilder.Drop();
            GeneratorsBuilder.Drop();
        }
        #endregion

    }
}
