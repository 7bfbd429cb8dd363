/*
 * Keeps sessions and their access tokens in an in-memory DataSet with a Sessions table and an
 * AccessTokens table, so nothing survives a process restart. Every method locks on the DataSet,
 * does its work synchronously and returns an already completed task. Lookups by id go through each
 * table's primary key, while lookups by refresh token scan the token rows in order.
 */
using Welletec.Common.Web.Repositories.DataModels;
using System.Data;

namespace Welletec.Common.Web.Server.Administration;

class SessionsRepository
{
    private readonly DataSet _Data;

    public SessionsRepository()
    {
        _Data = new();
        // Id is the primary key. Rows.Find and Rows.Contains rely on it, and it makes adding a
        // second session with the same id throw.
        var table = _Data.Tables.Add("Sessions");
        var col = table.Columns.Add("Id", typeof(Guid));
        col.AllowDBNull = false;
        col.Unique = true;
        table.PrimaryKey = [col];
        table.Columns.Add("UserId", typeof(Guid));

        // No relation links AccessTokens.SessionId to Sessions, so deleting a session leaves its
        // token rows in place. RefreshToken carries no unique constraint.
        table = _Data.Tables.Add("AccessTokens");
        col = table.Columns.Add("Id", typeof(Guid));
        col.AllowDBNull = false;
        col.Unique = true;
        table.PrimaryKey = [col];
        col = table.Columns.Add("SessionId", typeof(Guid));
        col.AllowDBNull = false;
        col = table.Columns.Add("RefreshToken", typeof(Guid));
        col.AllowDBNull = false;
        col = table.Columns.Add("CreationTime", typeof(DateTime));
        col.AllowDBNull = false;
        col = table.Columns.Add("ExpirationTime", typeof(DateTime));
        col.AllowDBNull = false;
    }

    public Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken)
    {
        lock (_Data)
            return Task.FromResult(_Data.Tables["Sessions"].Rows.Contains(id));
    }

    public Task CreateAsync(Session session, CancellationToken cancellationToken)
    {
        lock (_Data)
        {
            _Data.Tables["Sessions"].Rows.Add(session.Id, session.UserId);
            // Committing right away means the DataSet never holds pending edits between calls.
            _Data.AcceptChanges();
        }
        return Task.CompletedTask;
    }

    public Task<Session?> ReadAsync(Guid id, CancellationToken cancellationToken)
    {
        lock (_Data)
        {
            var row = _Data.Tables["Sessions"].Rows.Find(id);
            if (row is null)
                return Task.FromResult<Session?>(null);

            // The id and the owning user id are stored with each session.
            var session = new Session
            {
                Id = id,
                UserId = row.Field<Guid>("UserId"),
            };

            return Task.FromResult<Session?>(session);
        }
    }

    public Task<Session?> ReadByRefreshTokenAsync(Guid token, CancellationToken cancellationToken)
    {
        lock (_Data)
        {
            // Scans every token row, and the first row in table order wins if several share the
            // refresh token.
            var row = _Data.Tables["AccessTokens"].AsEnumerable().FirstOrDefault(row => (Guid)row["RefreshToken"] == token);
            if(row is null)
                return Task.FromResult<Session?>(null);

            // The lock is re-entrant for the same thread, so ReadAsync can take it again here. A
            // token whose session has been deleted yields null.
            return ReadAsync((Guid)row["SessionId"], cancellationToken);
        }
    }

    public Task DeleteAsync(Guid id, CancellationToken cancellationToken)
    {
        lock (_Data)
        {
            var row = _Data.Tables["Sessions"].Rows.Find(id);
            if (row is null)
                return Task.CompletedTask;
            // Delete on an unchanged row only marks it Deleted. The AcceptChanges below is what
            // removes it from the table.
            row.Delete();
            _Data.AcceptChanges();
        }
        return Task.CompletedTask;
    }

    public Task<AccessToken?> GetAccessTokenAsync(Guid id, CancellationToken cancellationToken)
    {
        lock (_Data)
        {
            var row = _Data.Tables["AccessTokens"].Rows.Find(id);
            if (row is null)
                return Task.FromResult<AccessToken?>(null);

            return Task.FromResult<AccessToken?>(new AccessToken()
            {
                Id = row.Field<Guid>("Id"),
                SessionId = row.Field<Guid>("SessionId"),
                RefreshToken = row.Field<Guid>("RefreshToken"),
                CreationTime = row.Field<DateTime>("CreationTime"),
                ExpirationTime = row.Field<DateTime>("ExpirationTime")
            });
        }
    }

    public Task<AccessToken?> GetAccessTokenByRefreshTokenAsync(Guid refreshToken, CancellationToken cancellationToken)
    {
        lock (_Data)
        {
            var row = _Data.Tables["AccessTokens"].AsEnumerable().FirstOrDefault(row => (Guid)row["RefreshToken"] == refreshToken);
            if (row is null)
                return Task.FromResult<AccessToken?>(null);

            // RefreshToken comes from the argument, which equals the stored value because the row
            // matched on it.
            return Task.FromResult<AccessToken?>(new AccessToken()
            {
                Id = row.Field<Guid>("Id"),
                SessionId = row.Field<Guid>("SessionId"),
                RefreshToken = refreshToken,
                CreationTime = row.Field<DateTime>("CreationTime"),
                ExpirationTime = row.Field<DateTime>("ExpirationTime")
            });
        }
    }

    public Task CreateAccessTokenAsync(AccessToken token, CancellationToken cancellationToken)
    {
        lock (_Data)
        {
            // Values are positional, in the column order declared in the constructor.
            _Data.Tables["AccessTokens"].Rows.Add(token.Id, token.SessionId, token.RefreshToken, token.CreationTime, token.ExpirationTime);
            _Data.AcceptChanges();
        }
        return Task.CompletedTask;
    }

    public Task DeleteAccessTokenAsync(Guid id, CancellationToken cancellationToken)
    {
        lock (_Data)
        {
            // Matches on the Id column, the primary key, and an unknown id leaves the table as it
            // is.
            var row = _Data.Tables["AccessTokens"].AsEnumerable().FirstOrDefault(row => (Guid)row["Id"] == id);
            if (row is null)
                return Task.CompletedTask;
            row.Delete();
            _Data.AcceptChanges();
            return Task.CompletedTask;
        }
    }
}
