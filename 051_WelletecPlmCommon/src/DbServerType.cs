namespace Welletec.Plm.Common;

/// <summary>
/// Стандартные типы СУБД
/// </summary>
public enum DbServerType
{
	/// <summary>
	/// Zero is the default of any unset DbServerType field, so it reads as Unknown.
	/// </summary>
	Unknown = 0,
	MsSqlServer = 1,
	PostgreSql = 2,
	Oracle = 3
}
