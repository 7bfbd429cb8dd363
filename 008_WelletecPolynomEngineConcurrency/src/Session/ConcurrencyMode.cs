namespace Welletec.Polynom.Engine.Concurrency.Session
{
	/// <summary>
	/// None is the first member, so it is the default value.
	/// </summary>
	public enum ConcurrencyMode
	{
		None,
		ReadWrite,
		Write,
		// Members the application server's callers use.
		ExclusiveRead,
		SnapshotIsolation,
		// The application server's client sessions read and write: they are registered and
		// checked like ReadWrite ones.
		Pessimistic = ReadWrite
	}
}
