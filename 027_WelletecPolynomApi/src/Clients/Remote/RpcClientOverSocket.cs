using Welletec.Polynom.Remote.Client;

namespace Welletec.Polynom.Api.Clients.Remote
{
    /// <summary>
    /// Client end of the application server's RPC channel: the packages are framed by 012's
    /// RpcClientBase, the same way the server reads them; Connect opens the transport.
    /// </summary>
    internal abstract class RpcClient : RpcClientBase
    {
        public abstract void Connect();
    }
}
