/*
 * Connects over TCP to a fixed endpoint, then runs the RpcClient handshake over the socket's
 * network stream. Connected, Disconnect and Dispose act on the TcpClient itself.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Api.Clients.Remote.Tcp
{
    internal class TcpRpcClient : RpcClient
    {
        private readonly TcpClient _tcpClient;
        private readonly IPEndPoint  _remoteEndPoint;
        private bool _disposed;

        public TcpRpcClient(IPAddress ipAddress, int port)
        {
            _remoteEndPoint = new IPEndPoint(ipAddress, port);
            // The socket is created for the address's family, and NoDelay sends small packages at
            // once instead of holding them back.
            _tcpClient = new TcpClient(ipAddress.AddressFamily)
            {
                NoDelay = true
            };
        }

        public override Guid Connect(Guid serviceId)
        {
            try
            {
                // Waits at most TcpRpcSettings.ConnectionTimeout (5 s); if the connection is not
                // made by then, an IOException is thrown.
                if (!_tcpClient.ConnectAsync(_remoteEndPoint.Address, _remoteEndPoint.Port).Wait(TcpRpcSettings.ConnectionTimeout))
                {
                    throw new System.IO.IOException($"Не удалось подключиться за отведенное время ({TcpRpcSettings.ConnectionTimeout}).");
                }
                var networkStream = _tcpClient.GetStream();
                Stream = networkStream;
                return base.Connect(serviceId);
            }
            catch (Exception ex)
            {
                Logger.Current.Error(ex);
                // A failed connect surfaces through Wait as an AggregateException, which is
                // unwrapped so callers see the socket error itself. Every failure is logged first.
                if (ex is AggregateException aggregateException && aggregateException.InnerException != null)
                {
                    throw aggregateException.InnerException;
                }
                throw;
            }
        }

        public override bool Connected => _tcpClient.Connected;

        public override void Disconnect()
        {
            _tcpClient.Close();
        }

        public override void Dispose()
        {
            // Repeated Dispose calls are no-ops after the first.
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            _tcpClient.Dispose();
        }

    }
}
