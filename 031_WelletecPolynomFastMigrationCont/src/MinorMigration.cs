/*
 * Abstract base for minor migrations. Subclasses supply the metadata and Run, and the base builds
 * FullNumber from Version, DateOfCreation and Number. Two protected helpers turn a
 * PolynomMigrationInfo into storage access. GetObjectSpace resolves the storage configuration,
 * chooses explicit credentials or integrated security, builds a database service and driver, and
 * opens a read-only object space. GetPolynomSql gives SQL access from the same storage name and
 * credentials.
 */
using System;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Sql;
using Welletec.Polynom.StorageService;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Tools.Config;

namespace Welletec.Polynom.FastMigration.Contracts
{
	public abstract class MinorMigration : IMinorMigration
    {
        public abstract string ClassName { get; }
        public abstract string Name { get; }
        public abstract string Description { get; }
        public abstract DateTime DateOfCreation { get; }
        public abstract Version Version { get; }

        public abstract void Run(string storageName, string userName, string password);

        /// <summary>
        /// Default number 128, which subclasses may override; as a byte it cannot exceed 255, so
        /// the three-digit field in FullNumber always fits.
        /// </summary>
        public virtual byte Number => 128; // 10000000

	    /// <summary>
	    /// Zero-padded dotted string: for example, Version 3.7 with Number 128 yields "03.07.",
	    /// then the year, month and day padded to 4, 2 and 2 digits, then ".128".
	    /// </summary>
	    public string FullNumber => $"{this.Version.Major:00}.{this.Version.Minor:00}.{this.DateOfCreation.Year:0000}.{this.DateOfCreation.Month:00}.{this.DateOfCreation.Day:00}.{this.Number:000}";

	    /// <summary>
        /// Создание Равелина и хранилища
        /// </summary>
        protected (ObjectIdGenerator Generator, IObjectSpace ObjectSpace) GetObjectSpace(PolynomMigrationInfo polynomMigrationInfo)
		{
			var userName = polynomMigrationInfo.UserName;
        	var password = polynomMigrationInfo.Password;
			var storageConfig = ConfigurationFactory.GetStorageConfiguration(polynomMigrationInfo.StorageName);

            // Explicit credentials apply only when both user name and password are non-empty; if
            // either is null or empty, integrated security is used instead.
            if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(password))
			{
				var authorizationInfo = AuthorizationInfo.Create(userName, password);
				storageConfig.AuthorizationInfo = authorizationInfo;
			}
			else
			{
				// если в конфиге нет пользователя/пароля, значит используется интегрированная система безопасности
				var authorizationInfo = AuthorizationInfo.CreateIntegratedSecurity();
				storageConfig.AuthorizationInfo = authorizationInfo;
			}

			var databaseService = DatabaseServiceFactory.Create(
				new DatabaseConfiguration
				{
					AuthorizationInfo = storageConfig.AuthorizationInfo,
					DataSource = storageConfig.DataSource,
					InitialCatalog = storageConfig.InitialCatalog,
					Name = storageConfig.Name,
					Port = storageConfig.Port,
					ProviderType = storageConfig.ProviderType,
					SchemaName = storageConfig.SchemaName
				});

			var driver = DriverFactory.Create(databaseService.Type, databaseService.DataSource, databaseService.Port,
				databaseService.InitialCatalog,
				databaseService.AuthorizationInfo.IntegratedSecurity, databaseService.AuthorizationInfo.UserName,
				databaseService.AuthorizationInfo.Password, databaseService.SchemaName);

			// GetType returns the runtime subclass, so the model is loaded from the folder holding
			// the concrete migration's assembly, not this base assembly.
			var assemblyModel = System.Reflection.Assembly.GetAssembly(this.GetType());
			var generator = new ObjectIdGenerator();

			var parentPath = System.IO.Directory.GetParent(assemblyModel.Location)?.FullName;

			// The object space is read-only under ModelObjectLock; the same generator is returned
			// so that callers share the instance the object space uses.
			var objectSpace = ObjectSpaceFactory.Create(driver, SessionInfoFactory.Create(ConcurrencyMode.ModelObjectLock), DatabaseServiceFactory.CreateFullModelManager(parentPath), generator, isReadOnly: true);
			
			return (generator, objectSpace);
        }

		protected IPolynomSql GetPolynomSql(PolynomMigrationInfo polynomMigrationInfo)
		{
			// User name and password are passed as given, without the integrated-security fallback
			// that GetObjectSpace applies.
			return PolynomSqlFactory.CreatePolynomSql(polynomMigrationInfo.StorageName, polynomMigrationInfo.UserName, polynomMigrationInfo.Password);
		}
	}
}
