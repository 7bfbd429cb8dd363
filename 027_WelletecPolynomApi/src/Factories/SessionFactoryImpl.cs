using System.Diagnostics;
using Welletec.Polynom.Api.Clients;
using Welletec.Polynom.Api.Clients.Remote;
using Welletec.Polynom.Api.Clients.Remote.Tcp;
using Welletec.Polynom.Api.Objects;
using Welletec.Polynom.Common.Security;
using Welletec.Polynom.Tools.Config;
using Welletec.Polynom.Tools.User;

namespace Welletec.Polynom.Api.Factories
{
    /// <summary>
    /// Opens sessions on the application server: a proxy client over a TCP remote client to the
    /// server the session definition names, then the session itself.
    /// </summary>
    internal static class SessionFactoryImpl
    {
        public static ClientConnectionInfo GetClientConnectionInfo()
        {
            using var process = Process.GetCurrentProcess();
            return new ClientConnectionInfo
            {
                ProcessName = process.ProcessName,
                ProcessId = process.Id,
                MachineName = System.Environment.MachineName,
                UserName = System.Environment.UserName
            };
        }

        /// <summary>
        /// The server answers with its storage configuration; each storage becomes a definition
        /// that points back to the same server.
        /// </summary>
        public static IReadOnlyList<SessionDefinition> GetSessionDefinitions(IServiceConnection serviceConnection)
        {
            using var proxyClient = CreateProxyClient(serviceConnection);
            var configuration = ConfigurationFactory.Get(proxyClient.GetSessionDefinitions());
            return configuration.Storages.Select(storage => new SessionDefinition
            {
                StorageId = storage.Id,
                DisplayName = storage.Name,
                ServiceName = serviceConnection.Name,
                Connection = new ConnectionDto(serviceConnection)
            }).ToList();
        }

        public static ISession Create(UserAccount userAccount, SessionDefinition sessionDefinition, SessionOptions sessionOptions,
            ClientType clientType, bool rememberMe, ClientConnectionInfo clientConnectionInfo)
        {
            return Open(sessionDefinition, clientType, proxyClient => proxyClient.CreateSession(userAccount,
                clientConnectionInfo ?? GetClientConnectionInfo(), sessionDefinition, sessionOptions, rememberMe));
        }

        public static ISession Create(string accessToken, SessionDefinition sessionDefinition, SessionOptions sessionOptions,
            ClientType clientType, ClientConnectionInfo clientConnectionInfo)
        {
            return Open(sessionDefinition, clientType, proxyClient => proxyClient.CreateSession(accessToken,
                clientConnectionInfo ?? GetClientConnectionInfo(), sessionDefinition, sessionOptions));
        }

        public static bool CanCreateAnonymous(SessionDefinition sessionDefinition, SessionOptions sessionOptions)
        {
            using var proxyClient = CreateProxyClient(sessionDefinition.Connection);
            return proxyClient.CanCreateAnonymous(sessionDefinition, sessionOptions);
        }

        public static void CreateUserDirectly(string login, bool isWindowsAuthorization, string password, ISessionDefinition sessionDefinition,
            string creatingUserLogin, bool creatingUserIsWindowsAuthorization, string creatingUserPassword)
        {
            var definition = new SessionDefinition(sessionDefinition);
            using var proxyClient = CreateProxyClient(definition.Connection);
            // The creating user's password is sent only as a new salted hash: the server sets it as that user's password.
            var creatingUserPasswordHash = creatingUserIsWindowsAuthorization
                ? new PasswordHash()
                : new PasswordHash(creatingUserPassword);
            proxyClient.CreateUserDirectly(GetClientConnectionInfo(), login, isWindowsAuthorization, password, definition,
                creatingUserLogin, creatingUserIsWindowsAuthorization, creatingUserPasswordHash);
        }

        private static ISession Open(SessionDefinition sessionDefinition, ClientType clientType, Func<ProxyClient, Session> createSession)
        {
            var proxyClient = CreateProxyClient(sessionDefinition.Connection);
            try
            {
                var session = createSession(proxyClient);
                if (session == null)
                {
                    throw new InvalidOperationException(string.Format(
                        Resources.ErrorStrings.ResourceManager.GetString("ServiceNotFound", proxyClient.CurrentCultureInfo),
                        sessionDefinition.ServiceName));
                }

                session.SessionDefinition = sessionDefinition;
                proxyClient.Closed += (_, args) => session.OnClosed(args);
                proxyClient.Faulted += (_, args) => session.OnFaulted(args);
                session.ClientType = clientType;
                return session;
            }
            catch
            {
                proxyClient.Dispose();
                throw;
            }
        }

        private static ProxyClient CreateProxyClient(IConnection connection)
        {
            var proxyClient = new ProxyClient(new RemoteClient(new TcpRpcClientFactory(connection.Address, connection.Port)));
            try
            {
                proxyClient.InitializeConnection(0);
                return proxyClient;
            }
            catch
            {
                proxyClient.Dispose();
                throw;
            }
        }
    }
}
