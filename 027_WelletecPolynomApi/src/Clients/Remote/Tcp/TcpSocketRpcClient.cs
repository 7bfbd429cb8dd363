using System.Net;
using System.Net.Sockets;
using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Api.Clients.Remote.Tcp
{
    /// <summary>RPC client over a TCP connection to the application server.</summary>
    internal class TcpRpcClient : RpcClient
    {
        private readonly IPEndPoint _remoteEndPoint;

        public TcpRpcClient(IPAddress ipAddress, int port)
        {
            _remoteEndPoint = new IPEndPoint(ipAddress, port);
        }

        public override void Connect()
        {
            var socket = new Socket(_remoteEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
            try
            {
                if (!socket.ConnectAsync(_remoteEndPoint).Wait(TcpRpcSettings.ConnectionTimeout))
                {
                    throw new IOException($"Не удалось подключиться за отведенное время ({TcpRpcSettings.ConnectionTimeout}).");
                }
            }
            catch (Exception ex)
            {
                socket.Dispose();
                Logger.Current?.Error(ex);
                if (ex is AggregateException { InnerException: not null } aggregateException)
                {
                    throw aggregateException.InnerException;
                }
                throw;
            }

            SetSocket(socket);
        }

        /// <summary>
        /// A connection the server has closed (readable with nothing to read) counts as dropped, so the
        /// pool discards it instead of sending the next request into it.
        /// </summary>
        public override bool Connected => base.Connected && !(ExternSocket.Poll(0, SelectMode.SelectRead) && ExternSocket.Available == 0);
    }
}
