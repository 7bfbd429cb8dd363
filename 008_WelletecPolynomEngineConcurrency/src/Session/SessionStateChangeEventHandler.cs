/*
 * Signature for handlers of session state change notifications.
 */
namespace Welletec.Polynom.Engine.Concurrency.Session
{
	public delegate void SessionStateChangeHandler(object sender, SessionStateChangeEventArgs args);
}
