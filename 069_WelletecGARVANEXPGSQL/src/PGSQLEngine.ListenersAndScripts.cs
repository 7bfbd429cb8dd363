using Npgsql;
using Welletec.GARVANEX.Common;

namespace Welletec.GARVANEX.PGSQL
{
    public partial class PGSQLEngine
    {
        /// <summary>
        /// Stops listening: the notification handler is detached and the listener connection is
        /// closed. The listening loop (StartListeningAsync) opens a new one while the engine is
        /// enabled and the listener token is not cancelled.
        /// </summary>
        protected virtual async Task CloseListenersAsync()
        {
            var conn = ListenerConn;
            if (conn == null) return;
            try
            {
                conn.Notification -= OnNotification;
                if (conn.State == System.Data.ConnectionState.Open)
                {
                    using var cmd = new NpgsqlCommand("UNLISTEN *", conn);
                    await cmd.ExecuteNonQueryAsync();
                }
                await conn.CloseAsync();
            }
            catch (Exception ex)
            {
                CommonData.LogError(_logger, $"CloseListeners error: {ex.Message}");
            }
        }

        /// <summary>
        /// Free space of the disk that holds path, in bytes, and a note; 0 and the error when it
        /// cannot be read.
        /// </summary>
        private static (long bytes, string message) GetDiskSpaceInfo(string path)
        {
            try
            {
                var drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path)) ?? path);
                if (!OperatingSystem.IsWindows())
                {
                    // On Linux the root gives "/", so the mount point holding the path is taken.
                    drive = DriveInfo.GetDrives()
                        .Where(d => path.StartsWith(d.RootDirectory.FullName, StringComparison.Ordinal))
                        .OrderByDescending(d => d.RootDirectory.FullName.Length)
                        .FirstOrDefault() ?? drive;
                }
                return (drive.AvailableFreeSpace, $"{drive.RootDirectory.FullName}: {CommonFunc.BytesTo(drive.AvailableFreeSpace)}");
            }
            catch (Exception ex)
            {
                return (0, ex.Message);
            }
        }

        /// <summary>
        /// Runs a script of one or more statements on its own connection; tableNames names the
        /// tables it changes, for the error log.
        /// </summary>
        public (int ResultVal, bool Success, string Result, Exception exception) ExecuteScript(string script, string source = "", string tableNames = "")
        {
            var res = ExecuteSQL(script, null, null, source, true);
            if (!res.Success)
                CommonData.LogError(_logger, $"ExecuteScript {source} ({tableNames}): {res.Result}");
            return res;
        }
    }
}
