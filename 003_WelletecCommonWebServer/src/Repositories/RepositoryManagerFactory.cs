/*
 * Maps a location's provider string to a concrete manager. "mssql" and "pgsql" each get their own
 * RepositoryManager built from the location's parameters, and any other value throws
 * InvalidOperationException.
 */
namespace Welletec.Common.Web.Server.Repositories;

/// <summary>
/// Менеджер баз данных.
/// </summary>
internal static class RepositoryManagerFactory
{

	#region external methods

	/// <summary>
	/// Создаёт менеджер баз данных.
	/// </summary>
	public static IRepositoryManager Create(
		RepositoryLocation location)
	{
		if (location is null)
			throw new ArgumentNullException(nameof(location));

		// Matching is exact and case-sensitive, so "PGSQL" is rejected.
		return location.Provider switch
		{
			"mssql" => new MsSQL.RepositoryManager(location.Parameters),
			"pgsql" => new PostgreSQL.RepositoryManager(location.Parameters),
			_ => throw new InvalidOperationException(Resources.UnknownConnectionStringFormat),
		}; // switch
	} // Create(RepositoryLocation)

	#endregion

} // class RepositoryManagerFactory
