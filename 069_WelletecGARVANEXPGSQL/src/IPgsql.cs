/*
 * Contract for a PostgreSQL access object: disconnect and reconnect events, an enable switch and
 * its connection manager.
 */
using System;

namespace Welletec.GARVANEX.PGSQL
{
    public interface IPGSQL
    {
        event EventHandler<EventArgs> DisconnectNotify;
        event EventHandler<EventArgs> ReconnectNotify;

        bool Enabled { get; set; }
        ConnectionManager ConnectionManager { get; }
    }
}
