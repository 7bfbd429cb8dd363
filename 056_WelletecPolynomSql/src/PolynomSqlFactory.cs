/*
 * Builds an IPolynomSql for a named storage: it loads the storage's configuration, sets
 * credentials, copies the settings into a DatabaseConfiguration and passes the resulting database
 * service to PolynomSql.
 */
using Welletec.Polynom.StorageService;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Tools.Config;

namespace Welletec.Polynom.Sql
{
	public static class PolynomSqlFactory
	{
		/// <summary>
		/// Создать экземпляр PolynomSql
		/// </summary>
		/// <param name="storageName">Имя физического хранилища</param>
		/// <param name="userName">Имя пользователя для подключения к базе данных</param>
		/// <param name="password">Пароль</param>
		public static IPolynomSql CreatePolynomSql(string storageName, string userName, string password)
		{
			var cfg = ConfigurationFactory.GetStorageConfiguration(storageName);
			// Both user name and password must be non-empty to use them as login credentials; if
			// either is empty, integrated security is used instead.
			if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(password))
			{
				var ai = AuthorizationInfo.Create(userName, password);
				// The credentials are written onto the loaded configuration object itself before
				// its fields are copied below.
				cfg.AuthorizationInfo = ai;
			}
			else
			{
				var ai = AuthorizationInfo.CreateIntegratedSecurity();
				cfg.AuthorizationInfo = ai;
			}

			var configuration = new DatabaseConfiguration
			{
				AuthorizationInfo = cfg.AuthorizationInfo,
				DataSource = cfg.DataSource,
				InitialCatalog = cfg.InitialCatalog,
				Name = cfg.Name,
				Port = cfg.Port,
				ProviderType = cfg.ProviderType,
				SchemaName = cfg.SchemaName
			};
			var databaseService = DatabaseServiceFactory.Create(configuration);
			return new PolynomSql(databaseService);
		}
	}
}
