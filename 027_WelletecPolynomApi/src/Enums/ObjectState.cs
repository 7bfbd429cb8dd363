namespace Welletec.Polynom.Api.Enums
{
	/// <summary>
	/// Values are sparse and explicit; keep the numbers fixed when adding states.
	/// </summary>
	public enum ObjectState : byte
	{
		None,
		Created = 2,
		Current = 4,
		Modified = 5,
		Deleted = 7,
		Disconnected = 9,
		PermissionDenied = 10,
		// Members the application server's callers use (ObjectInfo packs a state in four bits, so unused codes up to 15).
		// The server's data objects (scopes, trees, conditions): current for the client, which takes only
		// Created, Current, Modified and Deleted objects as valid.
		Transient = Current,
		Detached = 12,
		New = 13,
		Editing = 14,
		ReadOnly = 15,
		ToBeDeleted = 1,
		Inconsistent = 3,
		Normal = 6,
		Loaded = 8
	}
}
