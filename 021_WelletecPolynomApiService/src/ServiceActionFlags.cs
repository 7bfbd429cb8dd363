namespace Welletec.Polynom.Api.Service
{
	/// <summary>
	/// What SessionService.ExecuteAction checks before it runs a client call.
	/// </summary>
	[Flags]
	public enum ServiceActionFlags
	{
		None = 0,
		/// <summary>
		/// The session must be alive.
		/// </summary>
		SessionIsAlive = 1
	}
}
