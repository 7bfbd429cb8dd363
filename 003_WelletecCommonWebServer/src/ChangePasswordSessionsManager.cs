/*
 * Keeps short-lived, single-use password-change sessions in memory, each keyed by a fresh Guid.
 * CreateSession stores the password encrypted through the ICryptographer and starts a shared
 * cleanup timer. GetSession returns a copy with the password decrypted, but only while the session
 * is unused and no older than sixty seconds. DeleteSession marks an entry used instead of removing
 * it. The timer periodically removes expired entries and stops itself once the dictionary is
 * empty, and _TimerLock guards its creation and disposal.
 */
using System.Collections.Concurrent;

using Welletec.Common.Web.Server.Cryptography;

namespace Welletec.Common.Web.Server;

internal sealed class ChangePasswordSessionsManager : IDisposable
{
    #region Внутренние поля

    private static readonly TimeSpan _SessionDuration = TimeSpan.FromSeconds(60);
    private readonly ConcurrentDictionary<Guid, ChangePasswordSession> _Sessions = new();
    private readonly ICryptographer _Cryptographer;
    private readonly object _TimerLock = new();
    private Timer? _CleanupTimer;

    #endregion

    #region Конструкторы

    public ChangePasswordSessionsManager(ICryptographer cryptographer)
    {
        _Cryptographer = cryptographer;
    }

    #endregion

    #region Внутренние методы

    public Guid CreateSession(Guid userId, string password)
    {
        Guid sessionId = Guid.NewGuid();

        // Сохраняем сессию как неиспользованную
        _Sessions[sessionId] = new ChangePasswordSession()
        {
            UserId = userId,
            Password = _Cryptographer.Encrypt(password), // Защита пароля
            CreatedAt = DateTime.UtcNow,
            IsUsed = false
        };

        EnsureTimerRunning();

        return sessionId;
    }

    public ChangePasswordSession? GetSession(Guid sessionId)
    {
        if (_Sessions.TryGetValue(sessionId, out ChangePasswordSession? session) is false)
        {
            return null;
        }
        // A session marked used by DeleteSession stays in the dictionary until cleanup removes it,
        // but it is no longer returned.
        if (session.IsUsed)
        {
            return null;
        }

        TimeSpan age = DateTime.UtcNow - session.CreatedAt;

        // The comparison is strictly greater, so a session exactly 60 seconds old is still
        // returned.
        if (age > _SessionDuration)
        {
            return null;
        }

        // Only the returned copy carries the plain password, while the stored entry keeps the
        // encrypted one.
        return session with { Password = _Cryptographer.Decrypt(session.Password) };
    }

    /// <summary>
    /// Unlike GetSession, this returns the user id even for used or expired entries that cleanup
    /// has not yet removed.
    /// </summary>
    public Guid? GetSessionUserId(Guid sessionId)
    {
        if (_Sessions.TryGetValue(sessionId, out ChangePasswordSession? session) is false)
        {
            return null;
        }

        return session.UserId;
    }

    public void DeleteSession(Guid sessionId)
    {
        // The update that follows succeeds only if the entry still equals the value just read, so
        // a concurrent change in between leaves it untouched.
        if (_Sessions.TryGetValue(sessionId, out ChangePasswordSession? session) is false)
        {
            return;
        }

        // Атомарное обновление
        _Sessions.TryUpdate(sessionId, session with { IsUsed = true }, session);
    }

    public void Dispose()
    {
        lock (_TimerLock)
        {
            _CleanupTimer?.Dispose();
            _CleanupTimer = null;
        }
    }

    private void CleanupExpired()
    {
        DateTime now = DateTime.UtcNow;

        List<Guid> keysToRemove = _Sessions.Where(item => now - item.Value.CreatedAt > _SessionDuration).Select(item => item.Key).ToList();

        foreach (Guid key in keysToRemove)
        {
            _Sessions.TryRemove(key, out _);
        }

        StopTimerIfEmpty();
    }

    private void EnsureTimerRunning()
    {
        // This is checked before taking the lock, and CreateSession calls the method only after
        // adding an entry.
        if (_Sessions.IsEmpty)
        {
            return;
        }

        lock (_TimerLock)
        {
            if (_CleanupTimer is not null)
            {
                return;
            }

            // With the 60-second duration the timer first fires after 70 seconds and then every 70
            // seconds, so an expired entry is removed at most about 70 seconds after it expires.
            TimeSpan interval = _SessionDuration + TimeSpan.FromSeconds(10);

            _CleanupTimer = new(_ => CleanupExpired(), null, interval, interval);
        }
    }

    private void StopTimerIfEmpty()
    {
        // The emptiness check runs outside the lock, and a session added afterwards restarts the
        // timer through EnsureTimerRunning.
        if (_Sessions.IsEmpty is false)
        {
            return;
        }

        lock (_TimerLock)
        {
            if (_CleanupTimer is null)
            {
                return;
            }

            _CleanupTimer?.Dispose();
            _CleanupTimer = null;
        }
    }

    #endregion
}
