/*
 * Exposes part-library operations to administrators. Each method calls CheckAuthorized first and
 * then passes the request's session id, plus a library name where there is one, to
 * IPartLibService. The handler keeps no state beyond the two injected services.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.PartLib;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Services;
using Welletec.Polynom.Web.Administrator.Core.Interfaces;
using System.Collections.Generic;

namespace Welletec.Polynom.Web.Administrator.Api.Handlers
{
    public sealed class PartLibRequestHandler : IRequestHandler
    {
        private IPartLibService _partLibService;
        private IAdministratorAuthenticationService _authenticationService;
        public PartLibRequestHandler(IPartLibService partLibService, IAdministratorAuthenticationService authenticationService)
        {
            _partLibService = partLibService;
            _authenticationService = authenticationService;
        }

        /// <summary>
        /// This method returns no value, so a caller learns the outcome only by whether the awaited
        /// service call throws.
        /// </summary>
        public async Task ExistsPathAsync(IExistsPartLibPathRequest request, CancellationToken cancellationToken)
        {
            _authenticationService.CheckAuthorized();
            await _partLibService.ExistsPathAsync(request.SessionId, cancellationToken);
        }

        /// <summary>
        /// Returns whatever path string the service resolves for the session, without changing it.
        /// </summary>
        public async Task<string> GetPath(IGetPartLibPathRequest request, CancellationToken cancellationToken = default)
        {
            _authenticationService.CheckAuthorized();
            return await _partLibService.GetPathAsync(request.SessionId, cancellationToken);
        }

        /// <summary>
        /// Unlike the other methods, GetAll takes no session id; the list comes straight from the
        /// service after authorization.
        /// </summary>
        public async Task<List<string>> GetAll(CancellationToken cancellationToken = default)
        {
            _authenticationService.CheckAuthorized();
            return await _partLibService.GetAllAsync(cancellationToken);
        }

        /// <summary>
        /// Create and Connect both send the session id together with a library name, while
        /// Disconnect below needs only the session id.
        /// </summary>
        public async Task Create(ICreatePartLibRequest request, CancellationToken cancellationToken = default)
        {
            _authenticationService.CheckAuthorized();
            await _partLibService.CreateAsync(request.SessionId, request.Name, cancellationToken);
        }

        public async Task Connect(IConnectPartLibRequest request, CancellationToken cancellationToken = default)
        {
            _authenticationService.CheckAuthorized();
            await _partLibService.ConnectAsync(request.SessionId, request.Name, cancellationToken);
        }

        public async Task Disconnect(IDisconnectPartLibRequest request, CancellationToken cancellationToken = default)
        {
            _authenticationService.CheckAuthorized();
            await _partLibService.DisconnectAsync(request.SessionId, cancellationToken);
        }
    }
}
