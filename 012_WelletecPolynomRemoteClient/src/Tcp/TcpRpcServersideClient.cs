/*
 * Wraps a given Socket, through SetSocket, as a server-side TCP RPC client.
 */
using System.Net.Sockets;

namespace Welletec.Polynom.Remote.Client.Tcp;

public class TcpRpcServersideClient : RpcServersideClient
{
	public TcpRpcServersideClient(Socket socket)
	{
		SetSocket(socket);
	}
}
