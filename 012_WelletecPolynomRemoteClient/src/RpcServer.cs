/*
 * Base for a cancellable connection-processing server that can be disconnected and disposed.
 */
namespace Welletec.Polynom.Remote.Client;

public abstract class RpcServer : IDisposable
{
	public abstract Task ProcessConnection(CancellationToken cancellationToken);

	public abstract void Disconnect();

	public abstract void Dispose();
}
