/*
 * Gives administrators read and delete access to sessions held by ISessionRepository. All and
 * DeleteAll take a bare string that is passed straight to the repository. GetById and Delete
 * address one session by the pair StorageId and SessionId. Every method rejects a null request, or
 * a null or empty string, with RequestNullException before CheckAuthorized runs. It then awaits
 * the repository and returns its result as is.
 */
using Welletec.Polynom.Web.Administrator.Api.Core;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Data.Session;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Session;
using Welletec.Polynom.Web.Administrator.Core.Interfaces;
using Welletec.Polynom.Web.Exceptions;

namespace Welletec.Polynom.Web.Administrator.Api.Handlers
{
    public class SessionRequestHandler : IRequestHandler
    {
        public SessionRequestHandler(
            ISessionRepository sessionRepository,
            IAdministratorAuthenticationService administratorAuthenticationService)
        {
            SessionRepository = sessionRepository;
            AdministratorAuthenticationService = administratorAuthenticationService;
        }

        private ISessionRepository SessionRepository { get; }
        private IAdministratorAuthenticationService AdministratorAuthenticationService { get; }

        /// <summary>
        /// An empty string is treated like null and rejected, so the repository only ever receives
        /// a non-empty value here.
        /// </summary>
        public async Task<List<ISessionInfo>> All(
            string request,
            CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(request))
            {
                throw new RequestNullException();
            }

            AdministratorAuthenticationService.CheckAuthorized();

            return await SessionRepository.All(request, cancellationToken);
        }

        /// <summary>
        /// Only the request object is checked for null; its StorageId and SessionId go to the
        /// repository unchecked.
        /// </summary>
        public async Task<ISessionInfo> GetById(
            IGetByIdSessionRequest request,
            CancellationToken cancellationToken = default)
        {
            if (request == null)
            {
                throw new RequestNullException();
            }

            AdministratorAuthenticationService.CheckAuthorized();

            return await SessionRepository.GetById(request.StorageId, request.SessionId, cancellationToken);
        }

        /// <summary>
        /// Takes the same kind of bare string as All and applies the same null-or-empty rule. What
        /// gets deleted for that value is decided by the repository.
        /// </summary>
        public async Task DeleteAll(string request, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrEmpty(request))
            {
                throw new RequestNullException();
            }

            AdministratorAuthenticationService.CheckAuthorized();

            await SessionRepository.DeleteAll(request, cancellationToken);
        }

        /// <summary>
        /// Removes a single session identified by both StorageId and SessionId from the request.
        /// </summary>
        public async Task Delete(
            IDeleteSessionRequest request,
            CancellationToken cancellationToken = default)
        {
            if (request == null)
            {
                throw new RequestNullException();
            }

            AdministratorAuthenticationService.CheckAuthorized();

            await SessionRepository.Delete(request.StorageId, request.SessionId, cancellationToken);
        }
    }
}
