/*
 * Stores access tokens in the PostgreSQL table AccessTokens through parameterized Npgsql commands.
 * Each method opens its own connection from the shared Repository, then builds and runs a single
 * command. Using declarations dispose the reader, command and connection when the method returns.
 * Lookups by Id or by refresh token map the first row through ReadAccessToken and return null when
 * nothing matches. Cleanup removes rows whose expiry lies more than a day in the past.
 */
using System.Diagnostics.CodeAnalysis;
using Npgsql;

namespace Welletec.Common.Web.Server.Repositories.PostgreSQL;

/// <summary>
/// Репозитарий AccessTokens.
/// </summary>
[ExcludeFromCodeCoverage(Justification = "Класс AccessTokens типа Internal")]
internal class AccessTokensRepository : IAccessTokensRepository
{

	#region fields

	/// <summary>
	/// Репозитарий.
	/// </summary>
	private readonly Repository _Repository;

	#endregion

	#region constructor

	/// <summary>
	/// Создаёт экземпляр класса.
	/// </summary>
	/// <param name="repository">Репозитарий.</param>
	public AccessTokensRepository(Repository repository) =>
		_Repository = repository ?? throw new ArgumentNullException(nameof(repository));

	#endregion

	#region internal methods

	/// <summary>
	/// <inheritdoc cref="IAccessTokensRepository.ExistsAsync" path="/summary"/>
	/// </summary>
	/// <param name="id"><inheritdoc cref="IAccessTokensRepository.ExistsAsync" path="/param[@name='id']"/></param>
	/// <inheritdoc cref="DataModels.AccessToken.MapToString(int?)" path="/remarks"/>
	/// <inheritdoc cref="IAccessTokensRepository.ExistsAsync" path="/exception"/>
	public async Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken)
	{
		// устанавливаем подключение к базе данных
		using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

		// Selecting only Id, with LIMIT 1, keeps this check to at most one row; no column values
		// are read back.
		const string Sql =
			"SELECT Id FROM AccessTokens\n" +
			"                     WHERE Id = @Id\n" +
			"                   LIMIT 1";

		// Values are bound as typed parameters and never joined into the SQL text.
		using var command = new NpgsqlCommand(Sql, dbConnection);
		command.Parameters.Add("@Id", NpgsqlTypes.NpgsqlDbType.Uuid).Value = id;

		using var reader = await command.ExecuteReaderAsync(cancellationToken);
		// ReadAsync returns true only when a row came back, so its result is the answer itself.
		var result = await reader.ReadAsync(cancellationToken);
		return result;
	} // ExistsAsync(Guid, CancellationToken)

	/// <summary>
	/// <inheritdoc cref="IAccessTokensRepository.CreateAsync" path="/summary"/>
	/// </summary>
	/// <param name="token"><inheritdoc cref="IAccessTokensRepository.CreateAsync" path="/param[@name='token']"/></param>
	/// <inheritdoc cref="DataModels.AccessToken.MapToString(int?)" path="/remarks"/>
	/// <inheritdoc cref="IAccessTokensRepository.CreateAsync" path="/exception"/>
	public async Task CreateAsync(
		DataModels.AccessToken token,
		CancellationToken cancellationToken)
	{
		// устанавливаем подключение к базе данных
		using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

		// There is no column list, so values bind by the table's column order. The parameter order
		// here must match that order: Id, SessionId, RefreshToken, CreationTime, ExpirationTime.
		// Adding or reordering table columns changes what this insert does.
		const string Sql = 
			"INSERT INTO AccessTokens\n" +
			"                     Values(@Id,\n" +
			"                            @SessionId,\n" +
			"                            @RefreshToken,\n" +
			"                            @CreationTime,\n" +
			"                            @ExpirationTime)";

		using var command = new NpgsqlCommand(Sql, dbConnection);
		command.Parameters.Add("@Id", NpgsqlTypes.NpgsqlDbType.Uuid).Value = token.Id;
		command.Parameters.Add("@SessionId", NpgsqlTypes.NpgsqlDbType.Uuid).Value = token.SessionId;
		command.Parameters.Add("@RefreshToken", NpgsqlTypes.NpgsqlDbType.Uuid).Value = token.RefreshToken;
		// Both times are sent as timestamp with time zone, the same type DeleteAllExpiredAsync
		// uses for its cutoff.
		command.Parameters.Add("@CreationTime", NpgsqlTypes.NpgsqlDbType.TimestampTz).Value = token.CreationTime;
		command.Parameters.Add("@ExpirationTime", NpgsqlTypes.NpgsqlDbType.TimestampTz).Value = token.ExpirationTime;

		// Database errors, such as a rejected row, propagate to the caller; nothing is caught
		// here.
		await command.ExecuteNonQueryAsync(cancellationToken);
	} // CreateAsync(DataModels.AccessToken, CancellationToken)

	/// <summary>
	/// <inheritdoc cref="IAccessTokensRepository.ReadAsync" path="/summary"/>
	/// </summary>
	/// <param name="id"><inheritdoc cref="IAccessTokensRepository.ReadAsync" path="/param[@name='id']"/></param>
	/// <inheritdoc cref="DataModels.AccessToken.MapToString(int?)" path="/remarks"/>
	/// <inheritdoc cref="IAccessTokensRepository.ReadAsync" path="/exception"/>
	public async Task<DataModels.AccessToken?> ReadAsync(Guid id, CancellationToken cancellationToken)
	{
		// устанавливаем подключение к базе данных
		using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

		// SELECT * hands every column to ReadAccessToken, so that mapper must agree with the
		// table's layout.
		const string Sql =
			"SELECT * FROM AccessTokens\n" +
			"                     WHERE Id = @Id";

		using var command = new NpgsqlCommand(Sql, dbConnection);
		command.Parameters.Add("@Id", NpgsqlTypes.NpgsqlDbType.Uuid).Value = id;

		using var reader = await command.ExecuteReaderAsync(cancellationToken);
		var result = await reader.ReadAsync(cancellationToken);
		if (!result)
		{
			// A missing token is reported as null, not as an exception.
			return null;
		}
		// Only the current row is mapped; any further rows with the same Id would be ignored.
		return reader.ReadAccessToken();
	} // ReadAsync(Guid, CancellationToken)

	/// <summary>
	/// <inheritdoc cref="IAccessTokensRepository.ReadByRefreshTokenAsync" path="/summary"/>
	/// </summary>
	/// <param name="token"><inheritdoc cref="IAccessTokensRepository.ReadByRefreshTokenAsync" path="/param[@name='token']"/></param>
	/// <inheritdoc cref="DataModels.AccessToken.MapToString(int?)" path="/remarks"/>
	/// <inheritdoc cref="IAccessTokensRepository.ReadByRefreshTokenAsync" path="/exception"/>
	public async Task<DataModels.AccessToken?> ReadByRefreshTokenAsync(Guid token, CancellationToken cancellationToken)
	{
		// устанавливаем подключение к базе данных
		using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

		// If several rows share a refresh token, the one returned first by the database is used.
		const string Sql =
			"SELECT * FROM AccessTokens\n" +
			"                     WHERE RefreshToken = @RefreshToken";

		using var command = new NpgsqlCommand(Sql, dbConnection);
		command.Parameters.Add("@RefreshToken", NpgsqlTypes.NpgsqlDbType.Uuid).Value = token;

		using var reader = await command.ExecuteReaderAsync(cancellationToken);
		var result = await reader.ReadAsync(cancellationToken);
		if (!result)
		{
			return null;
		}
		return reader.ReadAccessToken();
	} // ReadByRefreshTokenAsync(Guid, CancellationToken)

	/// <summary>
	/// <inheritdoc cref="IAccessTokensRepository.DeleteAllExpiredAsync" path="/summary"/>
	/// </summary>
	/// <inheritdoc cref="DataModels.AccessToken.MapToString(int?)" path="/remarks"/>
	/// <inheritdoc cref="IAccessTokensRepository.DeleteAllExpiredAsync" path="/exception"/>
	public async Task DeleteAllExpiredAsync(CancellationToken cancellationToken)
	{
		// устанавливаем подключение к базе данных
		using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

		// определение запроса
		const string Sql =
		"DELETE FROM AccessTokens\n" +
		"                     WHERE ExpirationTime < @ExpirationTime";

		using var command = new NpgsqlCommand(Sql, dbConnection);
		// The cutoff is the current UTC time minus one day. At 12:00 UTC, only tokens that expired
		// before 12:00 UTC the day before are deleted; tokens that expired within the last 24
		// hours stay.
		command.Parameters.Add("@ExpirationTime", NpgsqlTypes.NpgsqlDbType.TimestampTz).Value = DateTime.UtcNow.Subtract(TimeSpan.FromDays(1));
		await command.ExecuteNonQueryAsync(cancellationToken);
	} // DeleteAllExpiredAsync(CancellationToken)

	/// <summary>
	/// <inheritdoc cref="IAccessTokensRepository.DeleteAsync" path="/summary"/>
	/// </summary>
	/// <param name="id"><inheritdoc cref="IAccessTokensRepository.DeleteAsync" path="/param[@name='id']"/></param>
	/// <inheritdoc cref="DataModels.AccessToken.MapToString(int?)" path="/remarks"/>
	/// <inheritdoc cref="IAccessTokensRepository.DeleteAsync" path="/exception"/>
	public async Task DeleteAsync(Guid id, CancellationToken cancellationToken)
	{
		// устанавливаем подключение к базе данных
		using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

		// определение запроса
		const string Sql =
			"DELETE FROM AccessTokens\n" +
			"                     WHERE Id = @Id";

		using var command = new NpgsqlCommand(Sql, dbConnection);
		command.Parameters.Add("@Id", NpgsqlTypes.NpgsqlDbType.Uuid).Value = id;
		// An Id with no row affects zero rows and raises no error, and the affected-row count is
		// discarded.
		await command.ExecuteNonQueryAsync(cancellationToken);
	} // DeleteAsync(Guid, CancellationToken)

	#endregion

} // class AccessTokensRepository
