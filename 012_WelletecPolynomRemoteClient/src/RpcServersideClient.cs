/*
 * Server-side RPC client whose Disconnect closes ExternSocket and suppresses any exception raised.
 */
namespace Welletec.Polynom.Remote.Client;

public abstract class RpcServersideClient : RpcClientBase
{
	public void Disconnect()
	{
		try
		{
			ExternSocket.Disconnect(false);
		}
		catch (Exception)
		{
		}
	}
}
