/*
 * Resolves the address once and parses the port, then hands out TCP clients that all share that
 * endpoint.
 */
using System.Net;

namespace Welletec.Polynom.Api.Clients.Remote.Tcp
{
    internal class TcpRpcClientFactory : RpcClientFactory
    {
        private readonly IPAddress _ipAddress;
        private readonly int _port;

        public TcpRpcClientFactory(string address, string port)
        {
            _ipAddress = TcpExtensions.GetValidClientIpAddress(address);
            // A port that is not a number throws FormatException here, when the factory is built.
            _port = int.Parse(port);
        }

        public override RpcClient CreateRpcClient()
        {
            return new TcpRpcClient(_ipAddress, _port);
        }
    }
}
