/*
 * Builds what the storage service needs from a DatabaseConfiguration: a model manager over a fixed
 * set of wrapper assemblies, database drivers, database tools, and the provider-specific
 * IDatabaseService. CreateDatabaseTools and the one-argument CreateDriver both end in the
 * four-argument CreateDriver, which passes the settings on to DriverFactory. Create picks a
 * service subclass from the ProviderType text. DatabaseService calls back into this class for
 * drivers, tools and model managers, so every such call builds new objects instead of reusing
 * earlier ones.
 */
using Welletec.Polynom.Common;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Core.RunTimeInfo;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Engine.Orm.Exceptions;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.StorageService.DbService.Oracle;
using Welletec.Polynom.StorageService.DbService.PostgreSql;
using Welletec.Polynom.StorageService.DbService.SqlServer;
using Welletec.Polynom.StorageService.Interfaces;
using Welletec.Polynom.StorageService.Resources;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Welletec.Polynom.StorageService
{
    /// <summary>
    /// Фабрика служебных классов 
    /// </summary>
    public static class DatabaseServiceFactory
    {
        /// <summary>
        /// Создать файловые полные модели объектов      
        /// </summary>
        public static IRunTimeModelManager CreateFullModelManager
        (
            string wrappersPath = null
        )
        => RunTimeModelManagerFactory.Create
        (
            new AssemblyModelSource(new List<AssemblyWrapperInfo>
            {
                new AssemblyWrapperInfo("Common", "Welletec.Polynom.Wrapper.Common.dll"),
                new AssemblyWrapperInfo("Measurements", "Welletec.Polynom.Wrapper.Measurements.dll"),
                new AssemblyWrapperInfo("Notifications", "Welletec.Polynom.Wrapper.Notifications.dll"),
                new AssemblyWrapperInfo("Properties", "Welletec.Polynom.Wrapper.Properties.dll"),
                new AssemblyWrapperInfo("Security", "Welletec.Polynom.Wrapper.Security.dll"),
                new AssemblyWrapperInfo("Storage", "Welletec.Polynom.Wrapper.Storage.dll"),
                new AssemblyWrapperInfo("EventLogRecords", "Welletec.Polynom.Wrapper.EventLogRecords.dll"),
                new AssemblyWrapperInfo("Tickets", "Welletec.Polynom.Wrapper.Tickets.dll"),
            }, wrappersPath)
        );

        /// <summary>
        /// Создать криптодрайвер
        /// </summary>
        /// <param name="configuration">Информация о хранилище</param>
        public static IDriver CreateDriver(DatabaseConfiguration configuration)
        {
            ArgumentNullException.ThrowIfNull(configuration, nameof(configuration));
            try
            {
                // The credentials are read from configuration.AuthorizationInfo, so that object
                // must be set as well as the configuration itself.
                return DatabaseServiceFactory.CreateDriver(configuration, configuration.AuthorizationInfo.UserName,
                    configuration.AuthorizationInfo.IntegratedSecurity, configuration.AuthorizationInfo.Password);
            }
            catch (Exception e)
            {
                // Only the two empty-credential exceptions are wrapped again. They keep their
                // type, take DatabaseConnectionError filled with the original message, and carry
                // the original as inner exception. Every other exception is rethrown unchanged
                // with "throw;", which keeps its stack trace.
                switch (e)
                {
                    case EmptyUserNameException:
                        throw new EmptyUserNameException(string.Format(ErrorStrings.DatabaseConnectionError, e.Message), e);
                    case EmptyPasswordException:
                        throw new EmptyPasswordException(string.Format(ErrorStrings.DatabaseConnectionError, e.Message), e);
                    default:
                        throw;
                }
            }
        }

        /// <summary>
        /// Создать криптодрайвер
        /// </summary>
        /// <param name="configuration">Информация о хранилище</param>
        public static IDriver CreateDriver(DatabaseConfiguration configuration, string userName,
            bool integratedSecurity, string password)
        {
            // This overload is public and can be called directly, so it checks for null on its
            // own. User name, integrated-security flag and password come in as separate arguments,
            // so a caller can pass credentials other than the stored ones.
            ArgumentNullException.ThrowIfNull(configuration, nameof(configuration));
            // Settings are passed in DriverFactory's positional order: provider, host, port,
            // database, integrated security, user, password, schema.
            return DriverFactory.Create(configuration.ProviderType, configuration.DataSource,
                Convert.ToInt32(configuration.Port), configuration.InitialCatalog, integratedSecurity,
                userName, password, configuration.SchemaName);
        }

        /// <summary>
        /// Создать инструменты для работы с базой данных
        /// </summary>
        public static IDatabaseTools CreateDatabaseTools(DatabaseConfiguration configuration) 
        { 
            // The null check and the rewrapping of credential errors both happen inside the
            // one-argument CreateDriver.
            return DatabaseToolsFactory.Create(CreateDriver(configuration));
        }

        /// <summary>
        /// Создать обертку для сервера
        /// </summary>
        /// <param name="storage">Информация о хранилище</param>
        public static IDatabaseService Create
        (
            DatabaseConfiguration storage
        )
        {
            // ProviderType is parsed ignoring case. For example "postgresql" becomes
            // DbmsTypes.PostgreSql and leads to a PostgreSqlDatabaseService. Each call makes a new
            // service that keeps the passed configuration object as its Storage.
            Enum.TryParse(storage.ProviderType, true, out DbmsTypes dbType);
            switch (dbType)
            {
                case DbmsTypes.SqlServer:
                    return new SqlServerDatabaseService(storage);
                case DbmsTypes.PostgreSql:
                    return new PostgreSqlDatabaseService(storage);
                case DbmsTypes.Oracle:
                    return new OracleDatabaseService(storage);
                default:
                    // Any parsed value other than the three listed types ends here, with a plain
                    // Exception carrying the common "unsupported database type" resource text.
                    throw new Exception(Welletec.Polynom.Common.Resources.ErrorStrings.DoNotSupportDatabaseType);
            }
        }
    }
}
