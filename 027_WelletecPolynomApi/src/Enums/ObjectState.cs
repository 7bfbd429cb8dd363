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
		PermissionDenied = 10
	}
}
