/*
 * Stores and queries session rows in a PostgreSQL Sessions table, each linking a session Id to a
 * user Id and an optional products kit Id, and reads AccessTokens to look sessions up by refresh
 * token and to prune them. Each call opens its own connection from the shared Repository and
 * disposes it when done, so calls share no state. Rows become Session objects via ReadSession; the
 * two Id-listing queries return distinct Guids, and deletes do not report how many rows went.
 */
using Welletec.Common.Web.Server.Repositories.DataModels;
using Npgsql;
using NpgsqlTypes;

namespace Welletec.Common.Web.Server.Repositories.PostgreSQL;

class SessionsRepository : ISessionsRepository
{
   private readonly Repository _Repository;

   public SessionsRepository(Repository repository)
   {
      _Repository = repository ?? throw new ArgumentNullException(nameof(repository));
   }


   /// <summary>
   /// True when a session with this Id exists; LIMIT 1 stops at the first match.
   /// </summary>
   public async Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken)
   {
      using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      string commandText =
         @"SELECT Id FROM Sessions
                     WHERE Id = @Id
                   LIMIT 1";
      using var command = new NpgsqlCommand(commandText, dbConnection);
      command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = id;

      using var reader = await command.ExecuteReaderAsync(cancellationToken);
      return await reader.ReadAsync(cancellationToken);
   }

   /// <summary>
   /// True when the user has at least one session, whichever row is found first.
   /// </summary>
   public async Task<bool> ExistsByUserIdAsync(Guid userId, CancellationToken cancellationToken)
   {
      using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      string commandText =
         @"SELECT Id FROM Sessions
                     WHERE UserId = @UserId
                   LIMIT 1";
      using var command = new NpgsqlCommand(commandText, dbConnection);
      command.Parameters.Add("@UserId", NpgsqlDbType.Uuid).Value = userId;

      using var reader = await command.ExecuteReaderAsync(cancellationToken);
      return await reader.ReadAsync(cancellationToken);
   }

   /// <summary>
   /// Values are positional, so the table's columns must be Id, UserId, ProductsKitId in that
   /// order.
   /// </summary>
   public async Task CreateAsync(Session session, CancellationToken cancellationToken)
   {
      using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      string commandText =
         @"INSERT INTO Sessions
                     Values(@Id, @UserId, @ProductsKitId)";
      using var command = new NpgsqlCommand(commandText, dbConnection);
      command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = session.Id;
      command.Parameters.Add("@UserId", NpgsqlDbType.Uuid).Value = session.UserId;
      // A missing kit Id is stored as SQL NULL; the conditional is target-typed to object, so
      // either the boxed Guid or DBNull fits.
      command.Parameters.Add("@ProductsKitId", NpgsqlDbType.Uuid).Value = session.ProductsKitId.HasValue ? session.ProductsKitId : DBNull.Value;
      await command.ExecuteNonQueryAsync(cancellationToken);
   }

   /// <summary>
   /// Returns null when no session has this Id, otherwise the row converted by ReadSession.
   /// </summary>
   public async Task<Session?> ReadAsync(Guid id, CancellationToken cancellationToken)
   {
      using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      string commandText =
         @"SELECT * FROM Sessions
                     WHERE Id = @Id";
      using var command = new NpgsqlCommand(commandText, dbConnection);
      command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = id;

      using var reader = await command.ExecuteReaderAsync(cancellationToken);
      if (!await reader.ReadAsync(cancellationToken))
         return null;

      return reader.ReadSession();
   }

   /// <summary>
   /// Joins AccessTokens.SessionId to Sessions.Id and selects only Sessions columns, so ReadSession
   /// sees the same row shape as in ReadAsync. If several tokens match, only the first row read is
   /// returned; no match gives null.
   /// </summary>
   public async Task<Session?> ReadByRefreshTokenAsync(Guid token, CancellationToken cancellationToken)
   {
      using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      string commandText =
         @"SELECT Sessions.*
                   FROM AccessTokens INNER JOIN Sessions ON AccessTokens.SessionId = Sessions.Id
                   WHERE AccessTokens.RefreshToken = @RefreshToken";
      using var command = new NpgsqlCommand(commandText, dbConnection);
      command.Parameters.Add("@RefreshToken", NpgsqlDbType.Uuid).Value = token;

      using var reader = await command.ExecuteReaderAsync(cancellationToken);
      if (!await reader.ReadAsync(cancellationToken))
         return null;

      return reader.ReadSession();
   }

   /// <summary>
   /// GROUP BY collapses repeats, so a user with three sessions appears once; the single column is
   /// read by ordinal 0.
   /// </summary>
   public async Task<List<Guid>> ReadAllUsersIdsAsync(CancellationToken cancellationToken)
   {
      using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      string commandText =
         @"SELECT UserId
                   FROM Sessions
                   GROUP BY UserId";
      using var command = new NpgsqlCommand(commandText, dbConnection);

      List<Guid> result = new();
      using var reader = await command.ExecuteReaderAsync(cancellationToken);
      while (await reader.ReadAsync(cancellationToken))
      {
         result.Add(reader.GetGuid(0));
      }
      return result;
   }

   /// <summary>
   /// Same distinct listing for kit Ids; NULL ProductsKitId rows are filtered out first, which also
   /// keeps GetGuid from meeting a NULL.
   /// </summary>
   public async Task<List<Guid>> ReadAllProductsKitsIdsAsync(CancellationToken cancellationToken)
   {
      using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      string commandText =
         @"SELECT ProductsKitId
                   FROM Sessions
                   WHERE ProductsKitId IS NOT NULL
                   GROUP BY ProductsKitId";
      using var command = new NpgsqlCommand(commandText, dbConnection);

      List<Guid> result = new();
      using var reader = await command.ExecuteReaderAsync(cancellationToken);
      while (await reader.ReadAsync(cancellationToken))
      {
         result.Add(reader.GetGuid(0));
      }
      return result;
   }

   /// <summary>
   /// Deletes every session no AccessTokens row references; e.g. with sessions A and B and tokens
   /// only for A, B is removed and A stays.
   /// </summary>
   public async Task DeleteAllExpiredAsync(CancellationToken cancellationToken)
   {
      using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      string commandText =
         @"DELETE FROM Sessions
                   WHERE Id NOT IN
                     ( SELECT SessionId FROM AccessTokens GROUP BY SessionId)";
      using var command = new NpgsqlCommand(commandText, dbConnection);
      await command.ExecuteNonQueryAsync(cancellationToken);
   }

   /// <summary>
   /// Removes all sessions of one user at once; a user with none changes nothing.
   /// </summary>
   public async Task DeleteAllByUserIdAsync(Guid userId, CancellationToken cancellationToken)
   {
      using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      string commandText =
         @"DELETE FROM Sessions
                     WHERE UserId = @UserId";
      using var command = new NpgsqlCommand(commandText, dbConnection);
      command.Parameters.Add("@UserId", NpgsqlDbType.Uuid).Value = userId;
      await command.ExecuteNonQueryAsync(cancellationToken);
   }

   /// <summary>
   /// Removes one session by Id; a missing Id changes nothing.
   /// </summary>
   public async Task DeleteAsync(Guid id, CancellationToken cancellationToken)
   {
      using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      string commandText =
         @"DELETE FROM Sessions
                     WHERE Id = @Id";
      using var command = new NpgsqlCommand(commandText, dbConnection);
      command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = id;
      await command.ExecuteNonQueryAsync(cancellationToken);
   }
}
