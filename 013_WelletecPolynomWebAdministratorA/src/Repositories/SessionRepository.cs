/*
 * Handles the administrator API's session operations for one storage: it lists active sessions,
 * fetches one by id, and deletes one or all of them. Each method looks up the storage's
 * configuration by id and converts it with ToDatabaseConfiguration. It then creates a database
 * driver from that configuration and wraps it in a new SessionInfoRepository. The work runs inside
 * a delegate that is passed to the inherited Run along with the cancellation token. No repository
 * or driver is kept between calls, so each call reads the session data as it is at that moment.
 */
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.StorageService;
using Welletec.Polynom.Web.Administrator.Api.Core;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Data.Session;
using Welletec.Polynom.Web.Administrator.Api.Mapping.Data.Session;
using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Web.Localization.Resources;
using Microsoft.Extensions.Configuration;

namespace Welletec.Polynom.Web.Administrator.Api.Repositories
{
    public class SessionRepository: AdministratorRepositoryBase, ISessionRepository
    {
        public SessionRepository(IConfiguration configuration, IConfigurationService configurationService) : base(configuration, configurationService)
        {
        }
        
        /// <summary>
        /// Builds a DatabaseConfiguration by copying the storage configuration's seven connection
        /// fields one to one; nothing is defaulted or checked, so whatever the storage entry holds,
        /// null fields included, goes straight to the driver factory.
        /// </summary>
        public static DatabaseConfiguration ToDatabaseConfiguration(Welletec.Polynom.Tools.Config.IStorageConfiguration configuration)
        {
            return new DatabaseConfiguration
            {
                Name = configuration.Name,
                ProviderType = configuration.ProviderType,
                DataSource = configuration.DataSource,
                Port = configuration.Port,
                InitialCatalog = configuration.InitialCatalog,
                SchemaName = configuration.SchemaName,
                AuthorizationInfo = configuration.AuthorizationInfo
            };
        }

        #region Implementation of ISessionRepository

        /// <inheritdoc />
        public async Task<List<ISessionInfo>> All(
            string storageId,
            CancellationToken cancellationToken
            )
        {
            return await Run(
                new Func<List<ISessionInfo>>(() =>
                {
                    var srepository = new SessionInfoRepository(DatabaseServiceFactory.CreateDriver(ToDatabaseConfiguration(GetStorageConfiguration(storageId))));
                    var sessions = srepository.GetActiveSessions();
                    
                    return sessions.Select(i => i.ToSessionInfoDto()).ToList();
                }), 
                cancellationToken
            );
        }
        
        /// <inheritdoc />
        public async Task<ISessionInfo> GetById(
            string storageId,
            string sessionId,
            CancellationToken cancellationToken
        )
        {
            return await Run(
                new Func<ISessionInfo>(() =>
                {
                    var srepository = new SessionInfoRepository(DatabaseServiceFactory.CreateDriver(ToDatabaseConfiguration(GetStorageConfiguration(storageId))));
                    // Guid.Parse throws FormatException for a sessionId that is not a GUID, before
                    // any session is read.
                    var id = Guid.Parse(sessionId);
                    var sessions = srepository.GetActiveSessions();
                    
                    // Only active sessions are searched, so an id that belongs to a session that
                    // is no longer active reports as not found, the same as an unknown id.
                    var matched = sessions.FirstOrDefault(i=> i.Id == id);
                    if (matched == null)
                    {
                        throw new NotFoundException(ErrorStrings.SessionNotFound);
                    }
                    return matched.ToSessionInfoDto();
                }), 
                cancellationToken
            );
        }

        /// <inheritdoc />
        public async Task Delete(
            string storageId,
            string sessionId,
            CancellationToken cancellationToken
            )
        {
            await Run(
                new Action(() =>
                {
                    var srepository = new SessionInfoRepository(DatabaseServiceFactory.CreateDriver(ToDatabaseConfiguration(GetStorageConfiguration(storageId))));
                    var id = Guid.Parse(sessionId);
                    // No lookup comes before the delete, so what happens for an id with no
                    // matching session is up to DeleteSession.
                    srepository.DeleteSession(id);
                }), 
                cancellationToken
            );
        }

        /// <inheritdoc />
        public async Task DeleteAll(
            string storageId,
            CancellationToken cancellationToken
            )
        {
            await Run(
                    new Action(() =>
                    {
                        var srepository = new SessionInfoRepository(DatabaseServiceFactory.CreateDriver(ToDatabaseConfiguration(GetStorageConfiguration(storageId))));
                        // The active list is read once, and then each session is deleted by its
                        // own call. No transaction is opened here around the loop, and sessions
                        // opened after this read are not removed.
                        var sessions = srepository.GetActiveSessions();

                        foreach (var session in sessions)
                        {
                            srepository.DeleteSession(session.Id);
                        }
                    }), 
                    cancellationToken
                );
        }

        #endregion
    }
}
