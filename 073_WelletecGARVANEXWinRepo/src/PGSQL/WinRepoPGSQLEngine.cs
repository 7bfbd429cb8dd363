/*
 * Wraps a PostgreSQL connection string and runs Npgsql commands against it. Each command gets
 * either a new connection of its own or one shared connection that stays open between calls while
 * UseUnifiedConnection is on. ExecuteNoQuery, ExecuteScalar and ExecuteReader each attach a
 * connection, set a 300-second timeout, run the command and then dispose it. Only connections
 * opened for a single call are closed afterwards. GetRepoSettings reads the Windows-type rows of
 * the repos table through ExecuteReader and flattens the first result table into arrays.
 */
using Welletec.GARVANEX.RepoSettings;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.Json.Serialization;

namespace Welletec.GARVANEX.WinRepo.PGSQL {
    public class WinRepoPGSQLEngine {
        /// <summary>
        /// Shared connection, created lazily by OpenUnifiedConnection and left open after each
        /// command while useUnifiedConnection is true.
        /// </summary>
        NpgsqlConnection UnifiedConnection;
        bool useUnifiedConnection;

        [JsonIgnore]
        NpgsqlConnectionStringBuilder BConnectionString { get; set; }

        /// <summary>
        /// Turning this off closes the shared connection at once. Turning it on opens nothing until
        /// the next command needs it.
        /// </summary>
        public bool UseUnifiedConnection {
            get {
                return useUnifiedConnection;
            }
            set {
                useUnifiedConnection = value;
                if (!useUnifiedConnection) {
                    CloseUnifiedConnection();
                }
            }
        }

        /// <summary>
        /// Holds the message of the last caught failure. Only ExecuteReader clears it before
        /// running, so a message from an earlier call can remain after a later success.
        /// </summary>
        public string PostgresExceptionMessage { get; set; }

        public WinRepoPGSQLEngine(string connectionString) {
            SetConnectionString(connectionString);
        }

        void SetConnectionString(string connectionString) {
            BConnectionString = new NpgsqlConnectionStringBuilder(connectionString);
            // Every connection string built later copies this builder, so the master connection
            // also carries this application name.
            BConnectionString.ApplicationName = "Welletec Console Windows Repository";
        }

        public string GetConnectionString() {
            return BConnectionString.ToString();
        }

        /// <summary>
        /// Returns the affected row count, or -1 when the shared connection cannot open or any
        /// exception occurs. MasterCommand always uses a new connection to the "postgres" database,
        /// even in shared mode.
        /// </summary>
        public int ExecuteNoQuery(NpgsqlCommand Command, bool MasterCommand = false) {
            try {
                if (MasterCommand) {
                    // Copies the configured settings and changes only the database name, keeping
                    // host and credentials.
                    NpgsqlConnectionStringBuilder Builder = new(BConnectionString.ConnectionString);
                    Builder.Database = "postgres";
                    Command.Connection = new NpgsqlConnection(Builder.ConnectionString);
                    Command.Connection.Open();
                } else {
                    if (useUnifiedConnection) {
                        if (OpenUnifiedConnection()) {
                            Command.Connection = UnifiedConnection;
                        } else {
                            return -1;
                        }
                    } else {
                        Command.Connection = new NpgsqlConnection(BConnectionString.ConnectionString);
                        Command.Connection.Open();
                    }
                }
                Command.CommandTimeout = 300;
                return Command.ExecuteNonQuery();
            } catch (Exception ex) {
                PostgresExceptionMessage = ex.Message;
                return -1;
            } finally {
                // The shared connection stays open, while master and per-call connections are
                // closed and disposed. The command itself is disposed in every case, so callers
                // must not reuse it.
                if ((!useUnifiedConnection || MasterCommand) && Command != null) {
                    if (Command.Connection?.State == ConnectionState.Open) {
                        Command.Connection.Close();
                        Command.Connection.Dispose();
                    }
                }
                Command?.Dispose();
            }
        }

        /// <summary>
        /// Unlike ExecuteNoQuery, exceptions from opening or running reach the caller. Null is
        /// returned without throwing only when the shared connection fails to open, with the reason
        /// in PostgresExceptionMessage.
        /// </summary>
        public object ExecuteScalar(NpgsqlCommand Command, bool MasterCommand = false) {
            try {
                if (MasterCommand) {
                    NpgsqlConnectionStringBuilder Builder = new(BConnectionString.ConnectionString);
                    Builder.Database = "postgres";
                    Command.Connection = new NpgsqlConnection(Builder.ConnectionString);
                    Command.Connection.Open();
                } else {
                    if (useUnifiedConnection) {
                        if (OpenUnifiedConnection()) {
                            Command.Connection = UnifiedConnection;
                        } else {
                            return null;
                        }
                    } else {
                        Command.Connection = new NpgsqlConnection(BConnectionString.ConnectionString);
                        Command.Connection.Open();
                    }
                }
                Command.CommandTimeout = 300;
                return Command.ExecuteScalar();
            } catch (Exception ex) {
                throw ex;
            } finally {
                // Applies the same closing rule as ExecuteNoQuery: a shared connection is kept
                // open unless this is a master command.
                if ((!useUnifiedConnection || MasterCommand) && Command.Connection?.State == ConnectionState.Open) {
                    Command.Connection.Close();
                    Command.Connection.Dispose();
                }
                Command.Dispose();
            }
        }

        /// <summary>
        /// Reports failure as false plus PostgresExceptionMessage instead of throwing. A closed
        /// instance is reopened rather than replaced.
        /// </summary>
        public bool OpenUnifiedConnection() {
            try {
                UnifiedConnection ??= new(BConnectionString.ConnectionString);
                if (UnifiedConnection.State != ConnectionState.Open) {
                    UnifiedConnection.Open();
                }
                return true;
            } catch (Exception ex) {
                PostgresExceptionMessage = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Errors while closing are swallowed, and the object is kept so a later open can reuse it.
        /// </summary>
        public void CloseUnifiedConnection() {
            try {
                if (UnifiedConnection != null && UnifiedConnection.State == ConnectionState.Open) {
                    UnifiedConnection.Close();
                }
            } catch {
            }
        }

        /// <summary>
        /// Always returns a DataSet, which is empty when the connection or the query fails.
        /// PostgresExceptionMessage, cleared at the start, tells an empty result from an error.
        /// </summary>
        public DataSet ExecuteReader(NpgsqlCommand Command) {
            DataSet DSet = new();
            PostgresExceptionMessage = null;
            try {
                if (useUnifiedConnection) {
                    if (OpenUnifiedConnection()) {
                        Command.Connection = UnifiedConnection;
                    } else {
                        return DSet;
                    }
                } else {
                    Command.Connection = new NpgsqlConnection(BConnectionString.ConnectionString);
                    Command.Connection.Open();
                }
                Command.CommandTimeout = 300;
                NpgsqlDataAdapter NpgsqlDataAdapter = new(Command);
                NpgsqlDataAdapter.Fill(DSet);
            } catch (Exception ex) {
                PostgresExceptionMessage = ex.Message;
            } finally {
                if (!useUnifiedConnection && Command != null) {
                    if (Command.Connection?.State == ConnectionState.Open) {
                        Command.Connection.Close();
                        Command.Connection.Dispose();
                    }
                }
                Command?.Dispose();
            }
            return DSet;
        }

        /// <summary>
        /// Reads only the first table, turning each row into its ItemArray in column order. An
        /// empty DataSet yields an empty list.
        /// </summary>
        public static List<object[]> ConvertFromDataSet(DataSet DSet) {
            List<object[]> temp = new List<object[]>();
            if (DSet.Tables.Count > 0) {
                foreach (DataRow row in DSet.Tables[0].Rows) {
                    temp.Add(row.ItemArray);
                }
            }
            return temp;
        }

        public List<object[]> GetRepoSettings() {
            // The enum is embedded as its int value. Each returned array follows the column order
            // listed here: id, name, repotype, unixdata, parameters, use.
            string SELECT_REPO_SQL = $"SELECT id, name, repotype, unixdata, parameters, use FROM public.repos WHERE repotype = {(int)REPO_TYPE.WINDOWS};";
            return ConvertFromDataSet(ExecuteReader(new NpgsqlCommand(SELECT_REPO_SQL)));
        }
    }
}
