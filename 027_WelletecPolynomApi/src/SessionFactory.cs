using Welletec.Polynom.Api.Factories;
using Welletec.Polynom.Tools.User;
using Welletec.Polynom.Tools.Config;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Entry point of the client API: lists the storages an application server offers and opens
    /// sessions on them.
    /// </summary>
    public static class SessionFactory
    {
        public static ClientConnectionInfo GetClientConnectionInfo() => SessionFactoryImpl.GetClientConnectionInfo();

        public static IReadOnlyList<SessionDefinition> GetSessionDefinitions(IServiceConnection serviceConnection)
            => SessionFactoryImpl.GetSessionDefinitions(serviceConnection);

        public static ISession Create(UserAccount userAccount, SessionDefinition sessionDefinition, SessionOptions sessionOptions,
            ClientType clientType, bool rememberMe, ClientConnectionInfo clientConnectionInfo)
            => SessionFactoryImpl.Create(userAccount, sessionDefinition, sessionOptions, clientType, rememberMe, clientConnectionInfo);

        public static ISession Create(string accessToken, SessionDefinition sessionDefinition, SessionOptions sessionOptions,
            ClientType clientType, ClientConnectionInfo clientConnectionInfo)
            => SessionFactoryImpl.Create(accessToken, sessionDefinition, sessionOptions, clientType, clientConnectionInfo);

        public static ISession CreateAnonymous(SessionDefinition sessionDefinition, SessionOptions sessionOptions,
            ClientType clientType, bool rememberMe)
            => SessionFactoryImpl.Create((UserAccount)null, sessionDefinition, sessionOptions, clientType, rememberMe, null);

        public static bool CanCreateAnonymous(SessionDefinition sessionDefinition, SessionOptions sessionOptions)
            => SessionFactoryImpl.CanCreateAnonymous(sessionDefinition, sessionOptions);
    }
}
