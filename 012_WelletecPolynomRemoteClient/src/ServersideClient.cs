/*
 * Contract for a disposable client that processes its connection asynchronously without
 * cancellation.
 */
namespace Welletec.Polynom.Remote.Client;

public abstract class ServersideClient : IDisposable
{
	public abstract void Dispose();

	public abstract Task ProcessConnection();
}
