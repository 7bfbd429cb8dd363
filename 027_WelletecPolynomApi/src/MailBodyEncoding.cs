namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Encoding values for incoming letters.
	/// </summary>
	public enum MailBodyEncoding
	{
		/// <summary>
		/// Each nonzero value equals its code page number, e.g. Utf8 is 65001, so a value can be
		/// passed as a code page.
		/// </summary>
		None = 0,
		Windows1251 = 1251,
		KOI8R = 20866,
		Utf8 = 65001
	}
}
