/*
 * Keeps sessions and their refresh tokens in process memory. Sessions sit in a
 * ConcurrentDictionary keyed by session Id, while refresh tokens are (session id, token) pairs in
 * a plain list that every method locks before touching. The two stores are independent: deleting a
 * session leaves its refresh tokens in place, and creating a token does not check that its session
 * exists. Failures come back as faulted tasks rather than being thrown directly.
 */
using Welletec.Common.Web.Server.Repositories.DataModels;
using System.Collections.Concurrent;

namespace Welletec.Common.Web.Server.Repositories.Stub;

/// <summary>
/// Реализация репозитория сессий учетной системы.
/// </summary>
/// <remarks>
/// Конструктор репозитория.
/// </remarks>
internal class SessionsRepository() : ISessionsRepository
{
    /// <summary>
    /// Сессии учетной системы.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, Session> _Sessions = new();
    /// <summary>
    /// Токены обновления сессий учетной системы
    /// Key: идентификатор сессии системы
    /// Value: токен обновления сессии системы.
    /// </summary>
    private readonly List<(Guid, Guid)> _RefreshTokens = [];

    /// <inheritdoc/>
    public Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken)
    {
        return Task.FromResult(_Sessions.TryGetValue(id, out var _));
    }
    /// <inheritdoc/>
    public Task CreateAsync(Session session, CancellationToken cancellationToken)
    {
        if (_Sessions.TryAdd(session.Id, session))
        {
            return Task.CompletedTask;
        }
        else
        {
            // A second session with an Id already stored is rejected; the exception surfaces only
            // when the returned task is awaited.
            return Task.FromException(new DuplicatedItemException());
        }
    }
    /// <inheritdoc/>
    public Task<Session?> ReadAsync(Guid id, CancellationToken cancellationToken)
    {
        _Sessions.TryGetValue(id, out var session);
        return Task.FromResult(session);
    }
    /// <inheritdoc/>
    public Task UpdateAsync(Session session, CancellationToken cancellationToken)
    {
        if (!_Sessions.TryGetValue(session.Id, out var old))
        {
            return Task.FromException(new ArgumentOutOfRangeException(nameof(session), "Сессия не найдена."));
        }
        // TryUpdate swaps in the new session only while the entry still holds the value read
        // above.
        _Sessions.TryUpdate(session.Id, session, old);
        return Task.CompletedTask;
    }
    /// <inheritdoc/>
    public Task DeleteAllExpiredAsync(CancellationToken cancellationToken)
    {
        // Nothing is removed here, so sessions stay until DeleteAsync is called for them.
        return Task.CompletedTask;
    }
    /// <inheritdoc/>
    public Task DeleteAsync(Guid id, CancellationToken cancellationToken)
    {
        // Deleting an unknown id does nothing.
        _Sessions.TryRemove(id, out var _);
        return Task.CompletedTask;
    }
    /// <inheritdoc/>
    public Task<bool> ExistsRefreshTokenAsync(Guid sessionId, Guid token, CancellationToken cancellationToken)
    {
        lock (_RefreshTokens)
        {
            var result = _RefreshTokens.Exists(item => item.Item1 == sessionId && item.Item2 == token);
            return Task.FromResult(result);
        }
    }
    /// <inheritdoc/>
    public Task CreateRefreshTokenAsync(Guid sessionId, Guid token, CancellationToken cancellationToken)
    {
        lock (_RefreshTokens)
        {
            _RefreshTokens.Add(new(sessionId, token));
        }
        return Task.CompletedTask;
    }
    /// <inheritdoc/>
    public Task DeleteRefreshTokenAsync(Guid sessionId, Guid token, CancellationToken cancellationToken)
    {
        lock (_RefreshTokens)
        {
            var result = _RefreshTokens.Find(item => item.Item1 == sessionId && item.Item2 == token);
            // Remove drops only the first equal pair, so a pair added twice by
            // CreateRefreshTokenAsync leaves one copy behind.
            _RefreshTokens.Remove(result!);
        }
        return Task.CompletedTask;
    }
}
