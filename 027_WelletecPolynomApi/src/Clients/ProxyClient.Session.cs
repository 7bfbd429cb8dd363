/*
 * Creates and opens server sessions for the proxy, and asks whether anonymous sessions are
 * allowed. Both CreateSession overloads do the same first steps. They serialize the session
 * definition and the client connection info, have the server create the session, register the
 * returned object as Session and keep its id. They then log in with an account, anonymously, or
 * with an access token. The account overload also resolves integrated-security user names first,
 * and afterwards records or forgets the session in the restore register.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using Welletec.Polynom.Api.DataContract;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Enums;
using Welletec.Polynom.Api.Interfaces;
using Welletec.Polynom.Api.Objects;
using Welletec.Polynom.Api.Resources;
using Welletec.Polynom.Common.Security;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Tools.Config;
using Welletec.Polynom.Tools.User;

namespace Welletec.Polynom.Api.Clients;

internal partial class ProxyClient
{
    /// <summary>
    /// Returns without a server call once the client is faulted or disposed. The reply is read and
    /// discarded, and errors go through OnException.
    /// </summary>
    public void InitializeConnection(int options)
    {
        if (IsBroken)
            return;
        ExecuteOperation(() =>
        {
            ApiDataSerializer.Read(_sessionApi.InitializeConnection(options));
        });
    }

    public byte[] GetSessionDefinitions()
    {
        // When OnException swallows the error, for example an ObjectDisposedException,
        // ExecuteOperation returns null and the cast passes null on.
        var result = ExecuteOperation(() => ApiDataSerializer.Read(_sessionApi.GetSessionDefinitions()));
        return (byte[])result;
    }

    public Session CreateSession(UserAccount userAccount, ClientConnectionInfo clientConnectionInfo,
        SessionDefinition sessionDefinition, SessionOptions sessionOptions, bool rememberMe)
    {
        // This runs before the broken and null checks, so the account's UserName is rewritten even
        // when the method then returns null. A name that begins with TrustedString has the marker
        // removed and the remainder decrypted. An empty or any other name becomes the current
        // Windows identity name.
        if (userAccount is { IntegratedSecurity: true })
        {
            if (!string.IsNullOrEmpty(userAccount.UserName) && userAccount.UserName.StartsWith(TrustedString))
            {
                userAccount.UserName = CryptographyTools.DecryptText(userAccount.UserName.Replace(TrustedString, ""));
            }
            else
                userAccount.UserName = WindowsIdentity.GetCurrent().Name;
        }

        if (IsBroken)
            return null;

        if (sessionDefinition == null)
            return null;

        // clientConnectionInfo must not be null. It goes to the server carrying the resolved user
        // name, or null when no account is given.
        clientConnectionInfo.UserName = userAccount?.UserName;
        var session = ExecuteOperation(() =>
        {
            using (var definitionStream = new MemoryStream())
            {
                ApiDataSerializer.Write(sessionDefinition, definitionStream);
                using (var clientConnectionInfoStream = new MemoryStream())
                {
                    ApiDataSerializer.Write(clientConnectionInfo, clientConnectionInfoStream);
                    // The Session getter used next throws FaultException<InvalidObjectFault> when
                    // registration gave null. RegisterObject gives null for disconnected or
                    // invalid object data.
                    Session = (Session)RegisterObject((ApiObjectData)ApiDataSerializer.Read(_sessionApi.CreateSession(clientConnectionInfoStream.ToArray(), definitionStream.ToArray(), (int)sessionOptions)));
                }
            }
            _sessionId = Session.Id;
            return Session;
        });



        // The login calls below run outside ExecuteOperation, so their exceptions reach the caller
        // without fault mapping.
        UserAccount userAccountSafeCopy = null;

        if (userAccount != null)
        {
            if (!userAccount.IntegratedSecurity)
            {
                var hash = userAccount.PasswordHash.Hash;

                // Hash info is fetched from the server when the account has no stored hash or
                // carries a plain password, and CreateSafeCopy builds the account that is sent.
                // Otherwise the account is sent unchanged.
                if (hash is null || hash.Length == 0 || !string.IsNullOrEmpty(userAccount.Password))
                {
                    var passwordHashInfo = (PasswordHash)ApiDataSerializer.Read(_sessionApi.GetPasswordHashInfo(userAccount.UserName));
                    userAccountSafeCopy = UserAccount.CreateSafeCopy(userAccount, passwordHashInfo);
                }
                else
                {
                    userAccountSafeCopy = userAccount;
                }
            }
            else
            {
                userAccountSafeCopy = userAccount;
            }
            ApiDataSerializer.Read(_sessionApi.Login(userAccountSafeCopy));
        }
        else
        {
            ApiDataSerializer.Read(_sessionApi.LoginAnonymous());
        }

        try
        {
            // Both branches store on Session the Guid returned by the restore register. Any
            // exception in this block is caught and ignored, so the created session is still
            // returned.
            if (rememberMe)
            {
                Guid sessionHash = RestoreSessionInformationRegister.RegisterSessionAndClearOutDated(userAccountSafeCopy,
                    sessionDefinition);
                Session.SessionHash = sessionHash;
            }
            else
            {
                Guid sessionHash = RestoreSessionInformationRegister.ForgetSession(userAccountSafeCopy,
                    sessionDefinition);
                Session.SessionHash = sessionHash;
            }
        }
        catch (Exception)
        {

        }

        return session;
    }

  /// <summary>
  /// Follows the same creation steps as the account overload. There is no user name resolution and
  /// no restore bookkeeping, and the token login runs outside ExecuteOperation.
  /// </summary>
  public Session CreateSession(string accessToken, ClientConnectionInfo clientConnectionInfo, SessionDefinition sessionDefinition, SessionOptions sessionOptions)
    {
        if (IsBroken)
            return null;

        if (sessionDefinition == null)
            return null;

        var session = ExecuteOperation(() =>
        {
            using (var definitionStream = new MemoryStream())
            {
                ApiDataSerializer.Write(sessionDefinition, definitionStream);
                using (var clientConnectionInfoStream = new MemoryStream())
                {
                    ApiDataSerializer.Write(clientConnectionInfo, clientConnectionInfoStream);
                    Session = (Session)RegisterObject((ApiObjectData)ApiDataSerializer.Read(_sessionApi.CreateSession(clientConnectionInfoStream.ToArray(), definitionStream.ToArray(), (int)sessionOptions)));
                }
            }
            _sessionId = Session.Id;
            return Session;
        });

        ApiDataSerializer.Read(_sessionApi.Login(accessToken));

        return session;
    }

    public bool CanCreateAnonymous(SessionDefinition sessionDefinition, SessionOptions sessionOptions)
    {
        if (IsBroken)
            return false;

        if (sessionDefinition == null)
            return false;

        // The result is false when the client is broken, when the definition is null, or when
        // ExecuteOperation swallowed an error and returned default.
        var onServer = ExecuteOperation(() =>
        {
            using (var memoryStream = new MemoryStream())
            {
                ApiDataSerializer.Write(sessionDefinition, memoryStream);
                return (bool)ApiDataSerializer.Read(_sessionApi.CanCreateAnonymousSession(memoryStream.ToArray(), (int)sessionOptions));
            }
        });

        return onServer;
    }
}
