/*
 * Serves administrator requests about external authorization and RabbitMQ settings for a Polynom
 * session. Each public method takes the same path. It first rejects a missing argument with
 * RequestNullException (most methods do this). It then calls CheckAuthorized and resolves a
 * session id to an API context through PolynomApiService.TryGet, throwing PolynomSessionNotFound
 * when none is found. Last, it delegates to that context's external authorization data service.
 * GetExportFile also reads the storage configuration to find the credentials of the storage behind
 * the session and passes them to the export.
 */
using Welletec.Polynom.Web.Administrator.Api.Core;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.ExternalAuthorization;
using Welletec.Polynom.Web.Administrator.Core.Interfaces;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Sso;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Sso;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.Extensions.Logging;

namespace Welletec.Polynom.Web.Administrator.Api.Handlers
{
    public class ExternalAuthorizationHandler : IRequestHandler
    {
        /// <summary>
        /// Source of the storage configuration; read only by GetAuthorizationInfo, on every export
        /// request.
        /// </summary>
        private readonly IConfigurationService configurationService;

        public ExternalAuthorizationHandler(
            ILogger<ExternalAuthorizationHandler> logger,
            IAdministratorAuthenticationService administratorAuthenticationService,
            IPolynomApiService polynomApiService,
            IConfigurationService configurationService)
        {
            this.configurationService = configurationService;
            Logger = logger;
            AdministratorAuthenticationService = administratorAuthenticationService;
            PolynomApiService = polynomApiService;
        }

        public ILogger<ExternalAuthorizationHandler> Logger { get; }
        private IAdministratorAuthenticationService AdministratorAuthenticationService { get; }
        private IPolynomApiService PolynomApiService { get; }

        /// <summary>
        /// The string argument is the session id itself. A null or empty value is rejected before
        /// CheckAuthorized runs, so such a call fails with RequestNullException whatever the
        /// caller's authorization state.
        /// </summary>
        public async Task<IExternalAuthorization> Get(string request, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrEmpty(request))
            {
                throw new RequestNullException();
            }

            AdministratorAuthenticationService.CheckAuthorized();

            // A false result from TryGet means the id maps to no API context, and the call ends
            // with PolynomSessionNotFound before any data service is touched.
            if (!PolynomApiService.TryGet(request, out var apiContext))
            {
                throw new PolynomSessionNotFound();
            }

            return await apiContext.GetExternalAuthorizationDataService().Get(cancellationToken);
        }

        public async Task<IExternalAuthorization> Update(
            IExternalAuthorizationUpdateRequest request,
            CancellationToken cancellationToken = default)
        {
            if (request == null)
            {
                throw new RequestNullException();
            }

            AdministratorAuthenticationService.CheckAuthorized();

            // The request object is checked for null, but its SessionId is handed to TryGet as it
            // stands, so a bad id surfaces as PolynomSessionNotFound.
            if (!PolynomApiService.TryGet(request.SessionId, out var apiContext))
            {
                throw new PolynomSessionNotFound();
            }

            // Strips every trailing slash and writes the result back onto the request before it is
            // used. For example, "abc//" and "abc/" both become "abc". If Url.Value is null, the
            // null-conditional leaves null and TrimEnd is not called.
            request.Url = request.Url.Value?.TrimEnd('/');

            return await apiContext.GetExternalAuthorizationDataService()
                .Update(request.Url, request.Usage, cancellationToken);
        }

        public async Task<IRabbitMqConfiguration> GetRabbitMq(
            string sessionId,
            CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrEmpty(sessionId))
            {
                throw new RequestNullException();
            }

            AdministratorAuthenticationService.CheckAuthorized();

            if (!PolynomApiService.TryGet(sessionId, out var apiContext))
            {
                throw new PolynomSessionNotFound();
            }

            return await apiContext.GetExternalAuthorizationDataService().GetRabbitMq(cancellationToken);
        }

        public async Task<IRabbitMqConfiguration> UpdateRabbitMq(
            IRabbitMqUpdateRequest request,
            CancellationToken cancellationToken = default)
        {
            if (request == null)
            {
                throw new RequestNullException();
            }

            AdministratorAuthenticationService.CheckAuthorized();

            if (!PolynomApiService.TryGet(request.SessionId, out var apiContext))
            {
                throw new PolynomSessionNotFound();
            }

            // All RabbitMQ fields are passed through unchanged and in this order. The
            // configuration returned to the caller comes from the data service, not from the
            // request.
            return await apiContext.GetExternalAuthorizationDataService()
                .UpdateRabbitMq(
                    request.VirtualHost,
                    request.Host,
                    request.Login,
                    request.Password,
                    request.Port,
                    request.CertificatePath,
                    request.CertificatePassphrase,
                    request.ServerName,
                    request.UseSsl,
                    cancellationToken);
        }

        public async Task CheckConnection(string sessionId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrEmpty(sessionId))
            {
                throw new RequestNullException();
            }

            AdministratorAuthenticationService.CheckAuthorized();

            if (!PolynomApiService.TryGet(sessionId, out var apiContext))
            {
                throw new PolynomSessionNotFound();
            }

            // A false result from the data service becomes RabbitMQConnectionException, so this
            // method completes normally only when the connection check returns true.
            if (!await apiContext.GetExternalAuthorizationDataService().CheckConnection(cancellationToken))
            {
                throw new RabbitMQConnectionException();
            }
        }

        public async Task<IGetConsumerResponse> GetConsumer(string sessionId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrEmpty(sessionId))
            {
                throw new RequestNullException();
            }

            AdministratorAuthenticationService.CheckAuthorized();

            if (!PolynomApiService.TryGet(sessionId, out var apiContext))
            {
                throw new PolynomSessionNotFound();
            }

            return await apiContext.GetExternalAuthorizationDataService().GetConsumer(cancellationToken);
        }

        public async Task UseConsumer(IUseConsumerRequest request, CancellationToken cancellationToken = default)
        {
            if (request == null)
            {
                throw new RequestNullException();
            }

            AdministratorAuthenticationService.CheckAuthorized();

            if (!PolynomApiService.TryGet(request.SessionId, out var apiContext))
            {
                throw new PolynomSessionNotFound();
            }

            // Only the UseServerForConsume flag is forwarded; the request's session id serves just
            // to find the context.
            await apiContext.GetExternalAuthorizationDataService()
                .UseConsumer(request.UseServerForConsume, cancellationToken);
        }

        public async Task<IRefreshConsumerResponse> RefreshConsumer(IRefreshConsumerRequest request, CancellationToken cancellationToken = default)
        {
            if (request == null)
            {
                throw new RequestNullException();
            }

            AdministratorAuthenticationService.CheckAuthorized();

            if (!PolynomApiService.TryGet(request.SessionId, out var apiContext))
            {
                throw new PolynomSessionNotFound();
            }

            // The request is needed only for its SessionId; the refresh itself receives nothing
            // else from it.
            return await apiContext.GetExternalAuthorizationDataService().RefreshConsumer(cancellationToken);
        }

        /// <summary>
        /// The export is built with the name from the request and with the user name, password and
        /// integrated-security flag of the storage the session belongs to. Those credentials are
        /// looked up through apiContext.StorageId.
        /// </summary>
        public async Task<string> GetExportFile(IExternalAuthorizationExportFileRequest request,
            CancellationToken cancellationToken = default)
        {
            AdministratorAuthenticationService.CheckAuthorized();

            if (!PolynomApiService.TryGet(request.SessionId, out var apiContext))
            {
                throw new PolynomSessionNotFound();
            }

            var authInfo = GetAuthorizationInfo(apiContext.StorageId);

            return await apiContext.GetExternalAuthorizationDataService().GetExportFile(
                request.Name,
                authInfo.UserName,
                authInfo.Password,
                authInfo.IntegratedSecurity,
                cancellationToken);
        }
        
        /// <summary>
        /// Reads the storage configuration on each call and takes the first storage whose Id equals
        /// storageId. Enumerable.First throws InvalidOperationException when no storage matches, so
        /// a session whose storage is absent from the configuration fails here, before the export
        /// starts.
        /// </summary>
        private AuthorizationInfo GetAuthorizationInfo(Guid storageId)
        {
            var configuration = configurationService.GetStorageConfiguration();

            var storage = configuration.Storages.First(c => c.Id == storageId);

            return storage.AuthorizationInfo;
        }
    }
}
