/*
 * Abstract factory the caller uses to get a pipe or TCP RpcClient without knowing which one.
 */
namespace Welletec.Polynom.Api.Clients.Remote
{
    /// <summary>
    /// Описывает интерфейс фабрики клиентов доступа.
    /// </summary>
    internal abstract class RpcClientFactory
    {
        public abstract RpcClient CreateRpcClient();
    }
}
