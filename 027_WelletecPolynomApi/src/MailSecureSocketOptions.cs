namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Different modes with which to handle secure connections.
	/// </summary>
	public enum MailSecureSocketOptions
	{
		/// <summary>
		/// None is 0, so an unset setting means no secure connection option chosen.
		/// </summary>
		None = 0,
		Auto = 1,
		SslOnConnect = 2,
		StartTls = 3,
		StartTlsWhenAvailable = 4
	}
}
