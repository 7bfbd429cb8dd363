namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Select the mechanism to use when authenticating with the IMAP server.
	/// </summary>
	public enum MailAuthenticationMechanism
	{
		/// <summary>
		/// Numeric values may be stored in mail settings; keep them stable.
		/// </summary>
		NoAuthentication = 0,
		PasswordWithoutProtected = 1,
		PasswordWithSasl = 2,
	}
}
