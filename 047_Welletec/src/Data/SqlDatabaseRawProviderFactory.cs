/*
 * Picks a raw SQL provider from the location's Provider string and hands it the location's
 * Parameters.
 */
namespace Welletec.Data;

public static class SqlDatabaseRawProviderFactory
{
	public static ISqlDatabaseRawProvider Create(RepositoryLocation location)
	{
		if (location == null) throw new ArgumentNullException(nameof(location));
		switch (location.Provider)
		{
			case "mssql":
				{
					return new MsSqlRawProvider(location.Parameters);
				}

			case "pgsql":
				{
					return new PostgreSqlRawProvider(location.Parameters);
				}

			// Matching is exact and case-sensitive, so "MSSQL" or a null Provider also ends up
			// here.
			default:
				throw new ArgumentException(Resources.DataBaseTypeNotSupported);
		}
	}
}
