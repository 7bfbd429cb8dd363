/*
 * Inspects Npgsql connections to tell whether one is busy with a query and to recover the SQL text
 * it is running. Two of the helpers use reflection and dynamic binding to read non-public
 * Connector members, and they swallow every exception into a neutral result. The third helper
 * instead probes the connection by running a statement on it.
 */
using Microsoft.Extensions.Logging.Abstractions;
using Npgsql;
using NpgsqlTypes;
using System;
using System.Data;
using System.Data.Common;
using System.Net.Mail;
using System.Reflection;
using static System.Collections.Specialized.BitVector32;

namespace Welletec.GARVANEX.PGSQL
{
    public partial class PGSQLEngine : IPGSQL, IDisposable
    {
        /*Проверка занятости подключения к базе*/
        private static bool IsConnectionFetching(NpgsqlConnection connection)
        {
            // A null or non-open connection counts as not fetching, and no reflection is attempted
            // on it.
            if (connection == null || connection.State != ConnectionState.Open)
                return false;

            // Any failure in reading the non-public members, including a failing cast, yields
            // false.
            try
            {
                // Если коннектор занят выполнением запроса, то в большинстве случаев
                //    - _state равен Fetching
                //    - CommandLogger не равен null
                //    - CurrentReader не равен null
                object connector = typeof(NpgsqlConnection)
                    .GetProperty("Connector", BindingFlags.NonPublic | BindingFlags.Instance)
                    ?.GetValue(connection);

                if (connector == null)
                    return false;

                object state = connector.GetType().GetField("_state", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(connector);

                if (state == null)
                    return false;

                // Only an internal state value of exactly 3 counts as busy. If the boxed value is
                // not int-backed, the unboxing cast throws and the catch returns false.
                if ((int)state != 3)
                    return false;

                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool IsConnectionReallyFree(NpgsqlConnection connection)
        {
            try
            {
                // A connection that is not open is reported free without any round trip.
                if (connection.State != ConnectionState.Open)
                {
                    return true;
                }
                // This runs a trivial statement on the live connection. Any exception from the
                // probe skips the inner return, so the method returns false.
                using (NpgsqlCommand cmd = new NpgsqlCommand("SELECT 1", connection))
                {
                    cmd.ExecuteNonQuery();
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        /*Извлечение текущего текста запроса на подключении к базе*/
        private static string GetConnectionCommandText(NpgsqlConnection connection)
        {
            // Returns an empty string here, which differs from the "???" used when the text cannot
            // be determined.
            if (connection == null || connection.State != ConnectionState.Open)
                return "";

            try
            {
                // Если коннектор занят выполнением запроса, то в большинстве случаев
                //    - _state равен Fetching
                //    - CommandLogger не равен null
                //    - CurrentReader не равен null
                dynamic connector = typeof(NpgsqlConnection)
                    .GetProperty("Connector", BindingFlags.NonPublic | BindingFlags.Instance)
                    ?.GetValue(connection);

                if (connector == null)
                    return "???";

                // The last logged command text takes priority over the current reader's command.
                dynamic lastCommandText = connector.CommandLogger?.LastCommandText;

                if (lastCommandText != null)
                {
                    return (string)lastCommandText;
                }

                if (connector.CurrentReader != null && connector.CurrentReader.Command != null)
                {
                    // Returns "???" if the command is not an NpgsqlCommand or its text is null.
                    return (connector.CurrentReader.Command as NpgsqlCommand)?.CommandText ?? "???";
                }
            }
            catch
            {
            }

            return "???";
        }
    }
}
