namespace Welletec.Polynom.Api.Events
{
	public delegate void NotifyCollectionChangedHandler(object sender, CollectionApiEvent collectionEvent);

	/// <summary>
	/// Collection change kinds, sent as a byte; Create is added after the standard set.
	/// </summary>
	public enum NotifyCollectionChangedActionEnum : byte
	{
		Add,
		Remove,
		Replace,
		Move,
		Reset,
		Create,
		// Members the application server's callers use.
		Composite
	}
}
