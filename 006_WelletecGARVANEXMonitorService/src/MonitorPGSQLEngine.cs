using Npgsql;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.PGSQL;

namespace Welletec.GARVANEX.MonitorService
{
    /// <summary>
    /// The monitor's database engine: the monitor's own PGSQLEngine (caches, LISTEN/NOTIFY, agent data writes) with
    /// the connection-result access the actors and services use.
    /// </summary>
    public class MonitorPGSQLEngine : PGSQLEngine
    {
        public MonitorPGSQLEngine(JsonSectionService<PostgresSettings> configFileService, ILoggerFactory loggerFactory, bool activateListeners = true)
            : base(configFileService, loggerFactory, activateListeners) { }

        /// <summary>A connection of its own, closed when the result is disposed.</summary>
        public ConnectionResult GetConnection(string source)
        {
            try
            {
                var conn = new NpgsqlConnection(GetConnectionString());
                conn.Open();
                return new OwnConnectionResult(conn, source);
            }
            catch (Exception ex)
            {
                return ConnectionResult.Other(null!, ex, source);
            }
        }

        /// <summary>An open connection result passed in is shared (and not closed by the copy); otherwise a new one is opened.</summary>
        public Task<ConnectionResult> GetConnectionAsync(string source, ConnectionResult? connResult = null, int timeoutSec = 30, string owner = "")
            => Task.FromResult(connResult is { IsSuccess: true } ? connResult.Copy(source) : GetConnection(source));

        public (int Id, string? Name, bool Live) GetHost(string agentId, ConnectionResult conn) => GetHost(agentId);

        /// <summary>Host id, host name, live flag and the host's address (its preferred IP, else its name).</summary>
        public (int HostId, string HostName, bool Live, string HostAddress) GetCache(string agentId)
        {
            var host = GetHost(agentId);
            string name = host.Name ?? "";
            string address = host.Id > 0 ? GetHostIP(host.Id) ?? "" : "";
            return (host.Id, name, host.Live, address.Empty() ? name : address);
        }

        /// <summary>
        /// The hash of the host's last stored installed-products list. The schema (069/sql) keeps no per-host hash,
        /// so this is 0 and every list is compared row by row when it is written.
        /// </summary>
        public long GetLastInstalledHash(int hostId, NpgsqlConnection conn) => 0;

        private class OwnConnectionResult : ConnectionResult
        {
            public OwnConnectionResult(NpgsqlConnection conn, string source) : base(null!, conn, 0, null!, false, false, false, source, "") { }
            protected override void Dispose(bool disposing)
            {
                if (disposing && !IsDisposed) Connection?.Dispose();
                base.Dispose(disposing);
            }
        }
    }
}
