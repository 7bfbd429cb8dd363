/*
 * Static helpers that pick a service port and open administrator-level access to a storage.
 * `GetServiceConfiguration` finds the first free port at or above the configured one.
 * `CreateUserInStorage` and `TryConnection` each turn the service configuration into a
 * `ConnectionDto` and wrap it in a `SessionDefinition` for one storage. `CreateUserInStorage` also
 * embeds a serialized configuration and passes the definition to `DirectlyUserCreationFactory`,
 * while `TryConnection` hands it to `CreateSession`. `CreateSession` rejects a session whose
 * current user is not an administrator. Failures in `TryConnection` and `CreateSession` are
 * written out and then rethrown to the caller.
 */
using Welletec.Polynom.Api;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Tools.Config;
using Welletec.Polynom.Tools.Config.Factory;
using Welletec.Polynom.Tools.Extensions;
using Welletec.Polynom.Tools.User;
using Welletec.Polynom.Web.Localization.Resources;
using Welletec.Polynom.Web.Log;
using System;

namespace Welletec.Polynom.Web.Administrator.Api.Helpers
{
    public static class PolynomApiHelper
    {
        /// <summary>
        /// Ports are probed one by one, starting at the configured value and going up to 65534. The
        /// first free one is written back as a string. For example, if 8080 is busy and 8081 is
        /// free, Port becomes "8081". If no port in the range is free, Port keeps its configured
        /// value.
        /// </summary>
        public static IServiceConfiguration GetServiceConfiguration()
        {
            var serverConfiguration = ServiceConfigurationFactory.Create();
            // `Convert.ToInt32` throws `FormatException` on a non-numeric port, while a null
            // string converts to 0, so the scan would start at port 0.
            for (var port = Convert.ToInt32(serverConfiguration.Port); port < 65535; port++)
            {
                var tempPort = port;
                if (!SystemTools.PortInUse(tempPort))
                {
                    serverConfiguration.Port = tempPort.ToString();
                    break;
                }
            }

            return serverConfiguration;
        }

        public static void CreateUserInStorage(IStorageConfiguration storageConfiguration, AuthorizationInfo createUserInfo)
        {
            // This overload uses the configuration returned by
            // `ServiceConfigurationFactory.EnsureGet` instead of one passed in by the caller.
            CreateUserInStorage(ServiceConfigurationFactory.EnsureGet(), storageConfiguration, createUserInfo);
        }

        public static void CreateUserInStorage(IServiceConfiguration serverConfiguration,
            IStorageConfiguration storageConfiguration,
            AuthorizationInfo createUserInfo)
        {
            var clientConnectionInfo = new ConnectionDto()
            {
                Name = serverConfiguration.Name,
                Address = serverConfiguration.Address,
                Port = serverConfiguration.Port,
                ConnectionTimeout = serverConfiguration.ConnectionTimeout
            };

            var configuration = ConfigurationFactory.Create();
            // The storage must be registered before `ToByte` runs below, because the serialized
            // bytes stored in `CustomConfiguration` are taken from this configuration at that
            // moment.
            configuration.CreateStorage(storageConfiguration.Name, storageConfiguration);
            var definition = new SessionDefinition()
            {
                DisplayName = storageConfiguration.Name,
                StorageId = storageConfiguration.Id,
                Connection = clientConnectionInfo,
                CustomConfiguration = configuration.ToByte()
            };

            // The storage's own credentials are passed first and the new user's name,
            // integrated-security flag and password last.
            DirectlyUserCreationFactory.CreateUser(
                storageConfiguration.AuthorizationInfo.UserName,
                storageConfiguration.AuthorizationInfo.IntegratedSecurity,
                storageConfiguration.AuthorizationInfo.Password,
                definition,
                createUserInfo.UserName,
                createUserInfo.IntegratedSecurity,
                createUserInfo.Password);
        }

        /// <summary>
        /// On success the session is set and true is returned; any exception is printed to the
        /// console and rethrown, so the out value is not available then.
        /// </summary>
        public static bool TryConnection(IServiceConfiguration service, IStorageConfiguration storage, UserAccount userAccount, out ISession? session)
        {
            try
            {
                var clientConnectionInfo = new ConnectionDto()
                {
                    Name = service.Name,
                    Address = service.Address,
                    Port = service.Port,
                    ConnectionTimeout = service.ConnectionTimeout
                };
                // Unlike `CreateUserInStorage`, this definition carries no `CustomConfiguration`.
                var definition = new SessionDefinition
                {
                    DisplayName = storage.Name,
                    StorageId = storage.Id,
                    Connection = clientConnectionInfo
                };
                session = CreateSession(storage, definition, userAccount);
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        public static ISession CreateSession(IStorageConfiguration storage, SessionDefinition definition,
            UserAccount userAccount)
        {
            try
            {
                // An anonymous session is opened when the factory allows one for this definition;
                // otherwise the given user account is used.
                var session = SessionFactory.CanCreateAnonymous(definition, SessionOptions.None) 
                    ? SessionFactory.CreateAnonymous(definition, SessionOptions.None, ClientType.WebAdministrator, true) 
                    : SessionFactory.Create(userAccount, definition, SessionOptions.None, ClientType.WebAdministrator, true, null);
                // A null current user passes this check, and the session is returned as is.
                if (session.SecurityManager.CurrentUser != null &&
                    !session.SecurityManager.CurrentUser.IsAdministrator)
                {
                    // The login is read before the session is closed and disposed, so the error
                    // message can still name the user.
                    string login = session.SecurityManager.CurrentUser.Login;
                    session.Close();
                    session.Dispose();
                    throw new UnauthorizedAccessException(string.Format(
                        ErrorStrings.UserIsNotAdministrator, login));
                }

                return session;
            }
            catch (Exception e)
            {
                // This also logs the `UnauthorizedAccessException` thrown above before it
                // propagates.
                Logger.LogError(e);
                throw;
            }
        }
    }
}
