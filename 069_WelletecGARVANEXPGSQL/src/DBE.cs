/*
 * Wraps the PGSQL engine for a service. It reads and decrypts the Postgres settings at
 * construction, passes them to the engine, and re-raises the engine's disconnect and reconnect
 * events only when its own dbEnabled flag actually changes.
 */
using Welletec.GARVANEX.Common;
using Microsoft.Extensions.Logging;

namespace Welletec.GARVANEX.PGSQL;

public class DBE : IDisposable
{
    public PGSQLEngine? PgEngine { get; private set; }

    /// <summary>
    /// Used when service initializes or need to pass connect string to engine
    /// </summary>
    public PostgresSettings? ConnectParams { get; set; }
    
    public bool dbEnabled { get; private set; }
    private readonly ILogger? logger;

    public event EventHandler? DisconnectNotify;
    public event EventHandler? ReconnectNotify;

    public DBE(JsonSectionService<PostgresSettings> configService, IPGSQL pgsql, ILoggerFactory? loggerFactory)
    {
        logger = loggerFactory?.CreateLogger<DBE>();

        try
        {
            // Only an IPGSQL that is a PGSQLEngine is used; otherwise PgEngine stays null and
            // Connect is never called. Failures are logged, not thrown.
            var options = configService.Read().value?.Decrypt() ?? new PostgresSettings();
            PGSQLEngine engine = pgsql as PGSQLEngine;
            if (engine != null)
            {
                PgEngine = engine;
                Connect(options);
            }
        }
        catch (Exception ex)
        {
            if (logger != null)
            {
                CommonData.LogError(logger, "DBE.Constructor.Error: " + ex.Message + "\n" + ex.StackTrace);
            }
        }
    }

    public void Connect(PostgresSettings connectSettings, bool force = false)
    {
        ConnectParams = new PostgresSettings(connectSettings);
        if (logger != null)
        {
            CommonData.LogInfo(logger, "DBE.Connect " + connectSettings.Info());
        }
        // Without force the engine is not asked to connect again, and dbEnabled simply mirrors its
        // current Enabled state.
        if (force)
        {
            PgEngine.Connect(connectSettings);
        }
        dbEnabled = PgEngine.Enabled;
        PgEngine.DisconnectNotify += OnDisconnect;
        PgEngine.ReconnectNotify += OnReconnect;
    }

    public void Dispose()
    {
        PgEngine?.Dispose();
    }

    public void Reconnect()
    {
        if (ConnectParams != null)
        {
            Connect(ConnectParams, true);
        }
    }

    private void OnDisconnect(object? sender, EventArgs eArgs)
    {
        // Because only a true-to-false change is forwarded, repeated disconnect events from the
        // engine reach subscribers once per outage.
        if (dbEnabled)
        {
            dbEnabled = false;
            DisconnectNotify?.Invoke(sender, eArgs);
        }
    }

    private void OnReconnect(object? sender, EventArgs eArgs)
    {
        if (!dbEnabled)
        {
            dbEnabled = true;
            ReconnectNotify?.Invoke(sender, eArgs);
        }
    }
}
