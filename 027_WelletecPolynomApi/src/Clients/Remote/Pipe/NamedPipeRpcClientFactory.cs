/*
 * Creates a new named-pipe client on every call; Connect must still be called on it.
 */
namespace Welletec.Polynom.Api.Clients.Remote.Pipe
{
    internal class NamedPipeRpcClientFactory : RpcClientFactory
    {
        public override RpcClient CreateRpcClient()
        {
            return new NamedPipeRpcClient();
        }
    }
}
