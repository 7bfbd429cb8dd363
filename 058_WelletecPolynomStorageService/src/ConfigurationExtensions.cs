/*
 * Turns any IStorageConfiguration into the concrete DatabaseConfiguration that the driver factory
 * and database services take. The single extension method copies the settings field by field and
 * returns a new object, so the source object is only read.
 */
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
using Welletec.Polynom.Tools.Config;
using Common = Welletec.Polynom.Common;


namespace Welletec.Polynom.StorageService
{
    public static class ConfigurationExtensions
    {
        /// <summary>
        /// Конвертировать интерфейс в класс DatabaseConfiguration с заполнением настроек
        /// </summary>
        /// <param name="configuration">Настройки базы данных</param>
        public static DatabaseConfiguration ToDatabaseConfiguration(this IStorageConfiguration configuration)
        {
            // Each of the seven settings is copied one by one. Later changes to the result's text
            // fields or Port leave the source configuration as it was.
            return new DatabaseConfiguration
            {
                AuthorizationInfo = configuration.AuthorizationInfo,
                DataSource = configuration.DataSource,
                InitialCatalog = configuration.InitialCatalog,
                Name = configuration.Name,
                Port = configuration.Port,
                ProviderType = configuration.ProviderType,
                SchemaName = configuration.SchemaName
            };
        }
    }
}
