/*
 * Connect timeout for TCP clients: 5 seconds.
 */
using System;

namespace Welletec.Polynom.Api.Clients.Remote.Tcp
{
    public static class TcpRpcSettings
    {
        public static readonly TimeSpan ConnectionTimeout = TimeSpan.FromSeconds(5);
    }
}
