/*
 * Keeps login and registration sessions in two thread-safe dictionaries keyed by session id, each
 * session living 60 seconds. Every create and get call first sweeps both dictionaries for expired
 * entries, and no timer is involved, so expired sessions are dropped only when the manager is next
 * used. Get methods return null for unknown or already swept ids. Create methods build the
 * session, store it and return it to the caller.
 */
using Welletec.Common.Web.DataModels;
using CryptoPro.Security.Cryptography.X509Certificates;
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Welletec.Common.Web.Server.Auth2;

public class Auth2SessionsManager
{
    /// <summary>
    /// All sessions share this lifetime: one created at time t has ExpirationTime t + 60 s and is
    /// removed by the first call after that.
    /// </summary>
    private static readonly TimeSpan _SessionDuration = TimeSpan.FromSeconds(60);
    private readonly ConcurrentDictionary<Guid, Auth2Session> _Sessions;
    private readonly ConcurrentDictionary<Guid, Auth2RegistrationSession> _RegistrationSessions;

    public Auth2SessionsManager()
    {
        _Sessions = new ConcurrentDictionary<Guid, Auth2Session>();
        _RegistrationSessions = new ConcurrentDictionary<Guid, Auth2RegistrationSession>();
    }

    internal Auth2Session CreateAuthSession(byte[] publicCertificate)
    {
        RemoveExpiredSessions();
        // LoadCertificate throws CryptoProException for a certificate that cannot be parsed, is
        // not GOST, is archived or is outside its validity dates. In that case no session is
        // created or stored.
        var certificate = CryptoPro.LoadCertificate(publicCertificate);
        var session = new Auth2Session(certificate, _SessionDuration);
        _Sessions.TryAdd(session.Id, session);
        return session;
    }

    internal Auth2Session GetAuthSession(Guid id)
    {
        RemoveExpiredSessions();
        if (!_Sessions.TryGetValue(id, out var session))
        {
            return null;
        }
        return session;
    }

    internal Auth2RegistrationSession CreateRegistrationSession(string userFullName)
    {
        RemoveExpiredSessions();
        var session = new Auth2RegistrationSession(userFullName, _SessionDuration);
        _RegistrationSessions.TryAdd(session.Id, session);
        return session;
    }

    internal Auth2RegistrationSession GetRegistrationSession(Guid id)
    {
        RemoveExpiredSessions();
        if (!_RegistrationSessions.TryGetValue(id, out var session))
        {
            return null;
        }
        return session;
    }

    private void RemoveExpiredSessions()
    {
        // The comparison is strict, so a session whose ExpirationTime equals the current instant
        // is kept until a later sweep. Ids are collected into a list before any removal takes
        // place.
        var expiredSessionIds = _Sessions.Where(item => item.Value.ExpirationTime < DateTime.UtcNow).Select(item => item.Value.Id).ToList();
        foreach (var sessionId in expiredSessionIds)
        {
            _Sessions.TryRemove(sessionId, out _);
        }

        expiredSessionIds = _RegistrationSessions.Where(item => item.Value.ExpirationTime < DateTime.UtcNow).Select(item => item.Value.Id).ToList();
        foreach (var sessionId in expiredSessionIds)
        {
            _RegistrationSessions.TryRemove(sessionId, out _);
        }
    }
}
