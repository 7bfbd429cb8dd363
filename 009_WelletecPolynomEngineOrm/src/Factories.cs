using Welletec.Polynom.Common;
using Welletec.Polynom.Engine.Orm.DbSchema.PostgreSql;
using Welletec.Polynom.Engine.Orm.DbSchema.SqlServer;
using Welletec.Polynom.Engine.Orm.DbTools.PostgreSql;
using Welletec.Polynom.Engine.Orm.DbTools.SqlServer;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm
{
    /// <summary>
    /// Creates the driver of a database server type.
    /// </summary>
    public static class DriverFactory
    {
        public static IDriver Create(DbmsTypes providerType, string dataSource, int port, string initialCatalog,
            bool integratedSecurity, string userId, string password, string schemaName)
        {
            return providerType switch
            {
                DbmsTypes.PostgreSql => new PostgreSqlDriver(dataSource, port, initialCatalog, integratedSecurity, userId, password, schemaName),
                DbmsTypes.SqlServer => new SqlServerDriver(dataSource, port, initialCatalog, integratedSecurity, userId, password, schemaName),
                _ => throw new NotSupportedException($"The database server type {providerType} is not supported.")
            };
        }

        /// <summary> The type given by its name, as settings files hold it ("PostgreSql", "MsSql"). </summary>
        public static IDriver Create(string providerType, string dataSource, int port, string initialCatalog,
            bool integratedSecurity, string userId, string password, string schemaName)
        {
            return Create(Enum.Parse<DbmsTypes>(providerType, true), dataSource, port, initialCatalog,
                integratedSecurity, userId, password, schemaName);
        }
    }

    /// <summary>
    /// Creates the server tools (databases, schemas, logins) for a driver.
    /// </summary>
    public static class DatabaseToolsFactory
    {
        public static IDatabaseTools Create(IDriver driver)
        {
            ArgumentNullException.ThrowIfNull(driver);
            return driver.ProviderType switch
            {
                DbmsTypes.PostgreSql => new PostgreSqlDatabaseTools(driver),
                DbmsTypes.SqlServer => new SqlServerDatabaseTools(driver),
                _ => throw new NotSupportedException($"The database server type {driver.ProviderType} is not supported.")
            };
        }
    }

    /// <summary>
    /// Creates the (empty) database model for a driver; schemas and tables are added to it.
    /// </summary>
    public static class DatabaseFactory
    {
        public static IDatabase Create(IDriver driver)
        {
            ArgumentNullException.ThrowIfNull(driver);
            return driver.ProviderType switch
            {
                DbmsTypes.PostgreSql => new PostgreSqlDatabase(driver),
                DbmsTypes.SqlServer => new SqlServerDatabase(driver),
                _ => throw new NotSupportedException($"The database server type {driver.ProviderType} is not supported.")
            };
        }
    }
}
