/*
 * Gives concrete migrations shared identifier logic and two helpers that open storage access from
 * a PolynomMigrationInfo. Subclasses supply the metadata and Run, and FullNumber is built from
 * Version, DateOfCreation and Number. GetObjectSpace resolves the named storage configuration and
 * chooses credentials. It then builds a database service and driver, and creates an object space
 * whose model manager is loaded from the folder of the subclass's assembly. GetPolynomSql instead
 * hands the raw name and credentials to a factory.
 */
using System;
using System.IO;
using System.Reflection;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Sql;
using Welletec.Polynom.StorageService;
using Welletec.Polynom.StorageService.Interfaces;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Tools.Config;
using AuthorizationInfo = Welletec.Polynom.Tools.AuthorizationInfo;
using DatabaseConfiguration = Welletec.Polynom.StorageService.DatabaseConfiguration;

namespace Welletec.Polynom.FastMigration.Contracts
{
    public abstract class MinorMigration : IMinorMigration
    {
        /// <summary>
        /// Required of subclasses but not part of IMinorMigration, so it is reachable only through
        /// this base type.
        /// </summary>
        public abstract string ClassName { get; }
        public abstract string Name { get; }
        public abstract string Description { get; }
        public abstract DateTime DateOfCreation { get; }
        public abstract Version Version { get; }

        /// <summary>
        /// Subclasses may override this; as a byte it ranges from 0 to 255 and is always written as
        /// three digits in FullNumber.
        /// </summary>
        public virtual byte Number => 128;

        /// <summary>
        /// Dotted, zero-padded fields: for example, Version 3.5 with Number 128 yields
        /// 03.05.&lt;yyyy&gt;.&lt;MM&gt;.&lt;dd&gt;.128.
        /// </summary>
        public string FullNumber =>
            $"{Version.Major:00}.{Version.Minor:00}.{DateOfCreation.Year:0000}.{DateOfCreation.Month:00}.{DateOfCreation.Day:00}.{Number:000}";

        public abstract void Run(string storageName, string userName, string password);

        protected (ObjectIdGenerator, IObjectSpace) GetObjectSpace(PolynomMigrationInfo polynomMigrationInfo)
        {
            var userName = polynomMigrationInfo.UserName;
            var password = polynomMigrationInfo.Password;

            var storageConfig = ConfigurationFactory.GetStorageConfiguration(polynomMigrationInfo.StorageName);

            // Both name and password must be non-empty; if either is missing, the connection falls
            // back to integrated security.
            if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(password))
            {
                storageConfig.AuthorizationInfo = AuthorizationInfo.Create(userName, password);
            }
            else
            {
                storageConfig.AuthorizationInfo = AuthorizationInfo.CreateIntegratedSecurity();
            }

            // The service is built from a field-by-field copy of the resolved configuration, and
            // the driver below reads its settings back from that service.
            var databaseService = DatabaseServiceFactory.Create(new DatabaseConfiguration
            {
                AuthorizationInfo = storageConfig.AuthorizationInfo,
                DataSource = storageConfig.DataSource,
                InitialCatalog = storageConfig.InitialCatalog,
                Name = storageConfig.Name,
                Port = storageConfig.Port,
                ProviderType = storageConfig.ProviderType,
                SchemaName = storageConfig.SchemaName
            });

            IDriver driver = DriverFactory.Create(databaseService.Type, databaseService.DataSource, databaseService.Port,
                databaseService.InitialCatalog, databaseService.AuthorizationInfo.IntegratedSecurity,
                databaseService.AuthorizationInfo.UserName,
                databaseService.AuthorizationInfo.Password, databaseService.SchemaName);
            // GetType() returns the concrete subclass, so the model manager gets the directory of
            // the assembly that defines the migration; basePath is null if that location has no
            // parent.
            var run = Assembly.GetAssembly(GetType());
            var idGenerator = new ObjectIdGenerator();

            var basePath = Directory.GetParent(run.Location)?.FullName;
            var objectSpace = ObjectSpaceFactory.Create(driver, SessionInfoFactory.Create(),
                DatabaseServiceFactory.CreateFullModelManager(basePath), idGenerator, true);
            // The returned generator is the same instance the object space was created with.
            return (idGenerator, objectSpace);
        }

        protected IPolynomSql GetPolynomSql(PolynomMigrationInfo polynomMigrationInfo)
        {
            // Unlike GetObjectSpace, this passes the credentials through unchanged and picks no
            // integrated-security fallback.
            return PolynomSqlFactory.CreatePolynomSql(polynomMigrationInfo.StorageName, polynomMigrationInfo.UserName,
                polynomMigrationInfo.Password);
        }
    }
}
