namespace Welletec.Polynom.Engine.Concurrency.Interfaces
{
	/// <summary>
	/// Signature required for IConcurrencyItem.RefreshEvent subscribers.
	/// </summary>
	public delegate void RefreshHandler(object sender, RefreshEventArgs args);

	public enum RefreshEventType
	{
		Begin,
		End,
		// Members the application server's callers use.
		WaitExpired
	}
}
