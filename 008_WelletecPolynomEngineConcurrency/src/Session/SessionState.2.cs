/*
 * Lifecycle state of a session: active, disconnected or faulted.
 */
namespace Welletec.Polynom.Engine.Concurrency.Session
{
	public enum SessionState
	{
		Active,
		Disconnected,
		Faulted
	}
}
