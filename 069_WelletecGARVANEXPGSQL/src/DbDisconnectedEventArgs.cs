/*
 * Payload of DisconnectNotify: the UTC moment the database was marked lost and the exception
 * behind it.
 */
using System;


namespace Welletec.GARVANEX.PGSQL
{
    public class DbDisconnectedEventArgs : EventArgs
    {
        public DateTime Timestamp { get; set; }
        public string ErrorMessage { get; set; } = string.Empty;
        public Exception Error { get; set; }
    }
}
