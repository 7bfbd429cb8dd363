using System;
using System.Collections.Generic;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity
{
    /// <summary>
    /// Типизированный строитель метамодели базы данных для <see cref="CoreStorage"/>.
    /// </summary>
    public class CoreObjectStorageBuilder : StorageBuilder
    {
        /// <summary>
        /// Инициализирует экземляр <see cref="CoreObjectStorageBuilder"/>.
        /// </summary>
        /// <param name="driver">Драйвер СУБД, для которого производится построение построение метамодели.</param>
        /// <param name="modelManager">Менеджер рантайм-моделей.</param>
        public CoreObjectStorageBuilder(IDriver driver, IRunTimeModelManager modelManager)
            : base(driver)
        {
            if (modelManager == null)
            {
                throw new ArgumentNullException("modelManager");
            }

            ModelManager = modelManager;
            // The cache key pairs the vault key with the model hash, so a changed runtime model
            // produces a separate schema for the same vault.
            var key = new KeyValuePair<Guid, Guid>(driver.VaultKey, modelManager.Hash);
            // On a cache hit the configuration step is skipped entirely and the cached database is
            // shared.
            Database = DatabaseCache.Get(key);
            if (Database != null)
            {
                return;
            }

            ConfigureDatabase();
            // The instance returned by the cache is the one kept, so concurrent builders can end
            // up with the same instance.
            Database = DatabaseCache.Set(key, Database);
        }

        /// <summary>
        /// Слой представления для записи.
        /// </summary>
        public DerivedColumnNames DerivedNames { get; } = new DerivedColumnNames();

        public const string Oid = "OID";

        public const string Cid = "CID";

        public string AssociationColumnNameOid(IRunTimeAssociationEnd end) => DerivedNames.AssociationColumnNameOid(end);

        public string AssociationColumnNameCid(IRunTimeAssociationEnd end) => DerivedNames.AssociationColumnNameCid(end);

        public static string IndexColumnName(IRunTimeRole role) => DerivedColumnNames.IndexColumnName(role);

        /// <summary>
        /// Менеджер рантайм-моделей.
        /// </summary>
        public IRunTimeModelManager ModelManager { get; }

        /// <summary>
        /// Создает схему базы данных.
        /// </summary>
        protected override void CreateSchema()
        {
            // DerivedNames is filled while the schema is built and stays available on the builder
            // for writing. It is not filled when the database came from the cache.
            var storage = new DataObjectStorage(DerivedNames);
            storage.FillSchema(Schema, ModelManager);
        }
    }
}
