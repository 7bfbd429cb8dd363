/*
 * Binds and listens on a TCP endpoint at construction. Each ProcessConnection call accepts one
 * socket and queues it to the thread pool. There it is wrapped in a TcpRpcServersideClient, handed
 * to the factory's client and processed, and the wrapper is then disposed. Callers repeat
 * ProcessConnection to keep accepting. Accept and session failures are logged, not rethrown.
 */
using System.Net;
using System.Net.Sockets;

using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Remote.Client.Tcp;

public class TcpRpcServer : RpcServer
{
	private readonly ServersideClientFactory _serverSideClientFactory;

	private readonly Socket _socket;

	private bool _disposed;

	public TcpRpcServer(IPAddress ipAddress, int port, ServersideClientFactory serverSideClientFactory)
	{
		_serverSideClientFactory = serverSideClientFactory;

		var endPoint = new IPEndPoint(ipAddress, port);

		_socket = new Socket(endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

		_socket.Bind(endPoint);

		_socket.Listen(TcpRpcSettings.MaxConnections);
	}

	public static TcpRpcServer Create(string address, string port, ServersideClientFactory serverSideClientFactory)
	{
		var validIpAddress = TcpExtensions.GetValidServiceIpAddress(address);
		var intPort = int.Parse(port);
		return new TcpRpcServer(validIpAddress, intPort, serverSideClientFactory);
	}

	/// <summary>
	/// async void matches the WaitCallback signature, so every exception must be caught here
	/// because none can reach the queuing caller.
	/// </summary>
	private async void ProcessNewConnection(object? state)
	{
		try
		{
			using TcpRpcServersideClient client = new((Socket)state!);

			await _serverSideClientFactory.CreateServersideClient(client).ProcessConnection();
		}
		catch (Exception e)
		{
			Logger.Current.Error(e);
		}
	}

	public override async Task ProcessConnection(CancellationToken cancellationToken)
	{
		try
		{
			Socket acceptedSocket = await _socket.AcceptAsync(cancellationToken);
			// Queuing returns at once, so a long session does not delay the next accept.
			ThreadPool.QueueUserWorkItem(ProcessNewConnection, acceptedSocket);
		}
		catch (Exception e)
		{
			// Cancelling AcceptAsync also ends up here and is logged like any other error.
			Logger.Current.Error(e);
		}
	}

	public override void Disconnect()
	{
		_socket.Close((int)TimeSpan.FromSeconds(3).TotalMilliseconds);
	}

	public override void Dispose()
	{
		// A repeated Dispose returns here without touching the socket again.
		if (_disposed)
		{
			return;
		}

		_disposed = true;

		try
		{
			_socket.Shutdown(SocketShutdown.Both);
		}
		catch (SocketException)
		{
		}
		catch (ObjectDisposedException)
		{
		}
		_socket.Dispose();
	}
}
