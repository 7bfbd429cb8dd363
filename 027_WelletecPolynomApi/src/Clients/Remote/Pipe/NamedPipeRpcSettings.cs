/*
 * Holds the pipe name and the 5-second connect timeout that the named-pipe client uses.
 */
using System;

namespace Welletec.Polynom.Api.Clients.Remote.Pipe
{
    public static class NamedPipeRpcSettings
    {
        public static readonly string PipeName = "PolynomApiPipe";
        public static readonly TimeSpan ConnectionTimeout = TimeSpan.FromSeconds(5);
    }
}
