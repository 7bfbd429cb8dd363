/*
 * Connects to a named pipe on the local machine and then runs the shared RpcClient handshake over
 * it. The pipe is stored in the base Stream field, so the framed reads and writes in
 * RemoteClientBase use it. Connected, Disconnect, WritePackage and Dispose all cast that field, so
 * Connect has to run first.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Security.Principal;

namespace Welletec.Polynom.Api.Clients.Remote.Pipe
{
    internal class NamedPipeRpcClient : RpcClient
    {
        private bool _disposed;

        public override Guid Connect(Guid serviceId)
        {
            // Opens a two-way pipe with asynchronous I/O and no impersonation. It waits up to
            // ConnectionTimeout (5 s, so 5000 ms) for the server to accept.
            var pipeStream = new NamedPipeClientStream(".", NamedPipeRpcSettings.PipeName, PipeDirection.InOut, PipeOptions.Asynchronous, TokenImpersonationLevel.None);
            pipeStream.Connect((int)NamedPipeRpcSettings.ConnectionTimeout.TotalMilliseconds);
            if (!pipeStream.IsConnected)
            {
                throw new System.IO.IOException($"Не удалось подключиться за отведенное время ({NamedPipeRpcSettings.ConnectionTimeout}).");
            }
            Stream = pipeStream;
            return base.Connect(serviceId);
        }

        public override bool Connected => ClientStream.IsConnected;

        private NamedPipeClientStream ClientStream => (NamedPipeClientStream)Stream;

		public override void Disconnect()
		{
			ClientStream.Close();
		}

        public override void WritePackage(byte[] bytes)
        {
            // Flushing and then waiting for the pipe to drain makes this return only after the
            // other end has read every byte of the framed package.
            base.WritePackage(bytes);
            ClientStream.Flush();
            ClientStream.WaitForPipeDrain();
        }

        public override void Dispose()
        {
            // The flag turns repeated Dispose calls into no-ops, so the pipe is disposed only
            // once.
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            ClientStream.Dispose();
        }
    }
}
