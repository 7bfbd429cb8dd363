/*
 * Decides whether installed-software data must be migrated and runs the migration through database
 * functions. Migration takes a pooled connection, counts rows in four tables and skips the work
 * when all of them hold data. Otherwise it calls fill_installed and then, if the installed table
 * has rows, installed_migration, all inside one transaction. It returns true when no migration is
 * needed or the migration produced rows, and false on a failed connection, an empty installed
 * table, or an error.
 */
namespace Welletec.GARVANEX.Console.DBEngine;

using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.PGSQL;
using Npgsql;

public class InstalledEngine
{
    private ILogger? logger;
    private ConsolePGSQLEngine pgEngine;
    /// <summary>
    /// The injected engine is stored only when it is a ConsolePGSQLEngine.
    /// </summary>
    public InstalledEngine(PGSQLEngine _pgEngine, ILoggerFactory loggerFactory)
    {
        logger = loggerFactory.CreateLogger<InstalledEngine>();
        ConsolePGSQLEngine? cpg = _pgEngine as ConsolePGSQLEngine;
        if (cpg != null) pgEngine = cpg;
    }
    public async Task<bool> Migration()
    {
        ConnectionResult connResult = await pgEngine.GetConnectionAsync("Migration");
        if (connResult.IsSuccess)
        {
            try
            {
                NpgsqlConnection conn = connResult.Connection!;
                Boolean needMigration = true;
                String SQL = "SELECT COUNT(id) FROM installed_patch;";
                Int32 cnt = pgEngine.GetInt(SQL, 0, conn).GetValueOrDefault();
                // The checks stop at the first empty table; any count of zero, or a null count
                // read as 0, leaves needMigration true.
                if (cnt > 0)
                {
                    SQL = "SELECT COUNT(id) FROM installed_features;";
                    cnt = pgEngine.GetInt(SQL, 0, conn).GetValueOrDefault();
                    if (cnt > 0)
                    {
                        SQL = "SELECT COUNT(id) FROM host_install_product;";
                        cnt = pgEngine.GetInt(SQL, 0, conn).GetValueOrDefault();
                        if (cnt > 0)
                        {
                            SQL = "SELECT COUNT(id) FROM host_install_patch;";
                            cnt = pgEngine.GetInt(SQL, 0, conn).GetValueOrDefault();
                            if (cnt > 0)
                            {
                                CommonData.LogWarning(logger, "Нет необходимости в миграции данных INSTALLED_PRODUCTS");
                                needMigration = false;
                            }
                        }
                    }
                }
                if (needMigration)
                {
                    NpgsqlTransaction trans = await conn.BeginTransactionAsync();
                    try
                    {
                        // fill_installed runs first and its result is counted within the same
                        // transaction, so installed_migration is called only when that table has
                        // rows.
                        await pgEngine.ExecuteNoQueryAsync(new NpgsqlCommand("SELECT fill_installed()"), conn, trans, "Migration");
                        SQL = "SELECT COUNT(1) FROM installed";
                        cnt = pgEngine.GetInt(SQL, 0, conn, trans).GetValueOrDefault();
                        if (cnt > 0)
                        {
                            await pgEngine.ExecuteNoQueryAsync(new NpgsqlCommand("SELECT installed_migration()"), conn, trans, "Migration");
                        }
                        // The commit happens even when the count is zero, keeping what
                        // fill_installed did; only an exception rolls back and falls through to
                        // return false.
                        await trans.CommitAsync();
                        if (cnt > 0)
                            CommonData.LogWarning(logger, "Успешно выполнена миграция данных об установленном ПО");
                        else
                            CommonData.LogError(logger, "Не выполнена миграция данных об установленном ПО");
                        return cnt > 0;
                    }
                    catch (Exception ex)
                    {
                        await trans.RollbackAsync();
                        CommonData.LogError(logger, "Ошибка при выполнении миграции данных об установленном ПО: " + ex.Message);
                    }
                }
                else
                    return true;
            }
            finally
            {
                // Runs on every path after a successful connection, including the early returns.
                pgEngine.ReturnConnection(connResult, "Migration");
            }
        }
        return false;
    }
}
