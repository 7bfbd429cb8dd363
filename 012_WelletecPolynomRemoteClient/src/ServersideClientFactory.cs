/*
 * Factory contract that builds a ServersideClient around a given RpcServersideClient.
 */
namespace Welletec.Polynom.Remote.Client;

public abstract class ServersideClientFactory
{
	public abstract ServersideClient CreateServersideClient(RpcServersideClient rpcServersideClient);
}
