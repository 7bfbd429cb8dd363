/*
 * Handles administrator requests about storages. These cover listing, creating, renaming and
 * deleting storages, creating or recreating their databases, and changing credentials. They also
 * cover signing in and out of a storage, testing connections, and checking or migrating a
 * storage's version. Each method is a thin wrapper over IStorageRepository: in most cases it
 * rejects a missing argument with RequestNullException, then calls CheckAuthorized, then awaits
 * the repository. SignIn is the only method that builds its own response object and converts an
 * exception.
 */
using Welletec.Polynom.Web.Administrator.Api.Core;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Data.Storage;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Auth;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Responses.Auth;
using Welletec.Polynom.Web.Administrator.Api.Models.Responses.Auth;
using Welletec.Polynom.Web.Administrator.Core.Interfaces;
using Welletec.Polynom.Web.Exceptions;

namespace Welletec.Polynom.Web.Administrator.Api.Handlers
{
    public class StorageRequestHandler : IRequestHandler
    {
        public StorageRequestHandler(
            IStorageRepository storageRepository,
            IAdministratorAuthenticationService authenticationService)
        {
            StorageRepository = storageRepository;
            AuthenticationService = authenticationService;
        }

        private IStorageRepository StorageRepository { get; }
        private IAdministratorAuthenticationService AuthenticationService { get; }

        /// <summary>
        /// GetAll has no argument to check, so CheckAuthorized is its only step before the
        /// repository call.
        /// </summary>
        public async Task<List<IStorage>> GetAll(CancellationToken cancellationToken)
        {
            AuthenticationService.CheckAuthorized();

            return await StorageRepository.GetAll(cancellationToken);
        }

        /// <summary>
        /// Only null is rejected here, so an empty storage id reaches the repository. GetTemplates,
        /// TestConnection, TestConnectionServer and CheckStorageVersion reject empty strings as
        /// well.
        /// </summary>
        public async Task<IStorage> GetById(string storageId, CancellationToken cancellationToken = default)
        {
            if (storageId == null)
            {
                throw new RequestNullException();
            }

            AuthenticationService.CheckAuthorized();

            return await StorageRepository.GetById(storageId, cancellationToken);
        }

        /// <summary>
        /// Create, Update and Rename hand the whole request to the repository and return the
        /// storage object it produces.
        /// </summary>
        public async Task<IStorage> Create(ICreateStorageRequest request, CancellationToken cancellationToken = default)
        {
            if (request == null)
            {
                throw new RequestNullException();
            }

            AuthenticationService.CheckAuthorized();

            return await StorageRepository.Create(request, cancellationToken);
        }

        public async Task<IStorage> Update(IUpdateStorageRequest request, CancellationToken cancellationToken = default)
        {
            if (request == null)
            {
                throw new RequestNullException();
            }

            AuthenticationService.CheckAuthorized();

            return await StorageRepository.Update(request, cancellationToken);
        }

        public async Task<IStorage> Rename(IRenameStorageRequest request, CancellationToken cancellationToken = default)
        {
            if (request == null)
            {
                throw new RequestNullException();
            }

            AuthenticationService.CheckAuthorized();

            return await StorageRepository.Rename(request, cancellationToken);
        }

        /// <summary>
        /// The credential change is carried entirely by the request object, and nothing is returned
        /// to the caller.
        /// </summary>
        public async Task ChangeAuthorizationInfo(IChangeAuthorizationInfoRequest request, CancellationToken cancellationToken = default)
        {
            if (request == null)
            {
                throw new RequestNullException();
            }

            AuthenticationService.CheckAuthorized();

            await StorageRepository.ChangeAuthorizationInfo(request, cancellationToken);
        }

        /// <summary>
        /// Only StorageId and InitialCatalog are taken from the request; CreateFromTemplate below
        /// uses the same pair plus DatabaseTemplate.
        /// </summary>
        public async Task CreateBlank(ICreateBlankRequest request, CancellationToken cancellationToken = default)
        {
            if (request == null)
            {
                throw new RequestNullException();
            }

            AuthenticationService.CheckAuthorized();

            await StorageRepository.CreateBlank(request.StorageId, request.InitialCatalog, cancellationToken);
        }

        public async Task CreateFromTemplate(ICreateFromTemplateRequest request, CancellationToken cancellationToken = default)
        {
            if (request == null)
            {
                throw new RequestNullException();
            }

            AuthenticationService.CheckAuthorized();

            await StorageRepository.CreateFromTemplate(
                request.StorageId,
                request.InitialCatalog,
                request.DatabaseTemplate,
                cancellationToken);
        }

        /// <summary>
        /// CreatePolynomUser starts with CheckAuthorized and forwards the request object as it is.
        /// </summary>
        public async Task CreatePolynomUser(ICreatePolynomUserRequest request, CancellationToken cancellationToken = default)
        {
            AuthenticationService.CheckAuthorized();

            await StorageRepository.CreatePolynomUser(request, cancellationToken);
        }

        /// <summary>
        /// Returns the database names listed by the repository for the request; the list is passed
        /// back unchanged.
        /// </summary>
        public async Task<List<string>> GetDatabases(IGetDatabasesRequest request, CancellationToken cancellationToken = default)
        {
            if (request == null)
            {
                throw new RequestNullException();
            }

            AuthenticationService.CheckAuthorized();

            return await StorageRepository.GetDatabases(request, cancellationToken);
        }

        /// <summary>
        /// Deletes by a bare storage id; only null is rejected, as in GetById.
        /// </summary>
        public async Task Delete(string storageId, CancellationToken cancellationToken = default)
        {
            if (storageId == null)
            {
                throw new RequestNullException();
            }

            AuthenticationService.CheckAuthorized();

            await StorageRepository.Delete(storageId, cancellationToken);
        }

        public async Task<IStorageInfo> GetStorageInfo(string storageId, CancellationToken cancellationToken = default)
        {
            if (storageId == null)
            {
                throw new RequestNullException();
            }

            AuthenticationService.CheckAuthorized();

            return await StorageRepository.GetStorageInfo(storageId, cancellationToken);
        }

        public async Task RebuildAllIndexes(string storageId, CancellationToken cancellationToken = default)
        {
            AuthenticationService.CheckAuthorized();

            await StorageRepository.RebuildAllIndexes(storageId, cancellationToken);
        }

        /// <summary>
        /// The string parameter named request carries the storage id; null and empty are both
        /// rejected.
        /// </summary>
        public async Task RecreateBlank(string request, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrEmpty(request))
            {
                throw new RequestNullException();
            }

            AuthenticationService.CheckAuthorized();

            await StorageRepository.RecreateBlank(request, cancellationToken);
        }

        /// <summary>
        /// Sends the same StorageId and InitialCatalog pair as CreateBlank, but to SetExists
        /// instead of creating a database.
        /// </summary>
        public async Task SetExists(ISetExistsRequest request, CancellationToken cancellationToken = default)
        {
            if (request == null)
            {
                throw new RequestNullException();
            }

            AuthenticationService.CheckAuthorized();

            await StorageRepository.SetExists(
                request.StorageId,
                request.InitialCatalog,
                cancellationToken);
        }
        
        /// <summary>
        /// Signs in to a storage with the user name and password from the request and returns the
        /// resulting session id inside a response object.
        /// </summary>
        public async Task<IStorageSignInResponse> SignIn(
            IStorageSignInRequest request,
            CancellationToken cancellationToken = default)
        {
            if (request == null)
            {
                throw new RequestNullException();
            }

            AuthenticationService.CheckAuthorized();

            try
            {
                // The repository returns only the session id, and SessionId is the only property
                // set on the new StorageSignInResponse.
                return new StorageSignInResponse { SessionId =
                    await StorageRepository.SignIn(
                        request.StorageId,
                        request.UserName,
                        request.Password,
                        cancellationToken) };
            }
            catch (UnauthorizedException e)
            {
                // An UnauthorizedException from the storage login is rethrown as
                // BadRequestException carrying ErrorCodes.Unauthorized and the original message.
                // Any other exception passes through unchanged.
                throw new BadRequestException(ErrorCodes.Unauthorized, e.Message);
            }
        }
        
        /// <summary>
        /// Ends a storage session by its id; null is rejected, while an empty string is passed on
        /// to the repository.
        /// </summary>
        public async Task SignOut(string sessionId, CancellationToken cancellationToken = default)
        {
            if (sessionId == null)
            {
                throw new RequestNullException();
            }

            AuthenticationService.CheckAuthorized();
            
            await StorageRepository.SignOut(sessionId, cancellationToken);
        }

        /// <summary>
        /// Lists the database templates known for a storage; a null or empty storage id is rejected
        /// first.
        /// </summary>
        public async Task<List<IDatabaseTemplate>> GetTemplates(string storageId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrEmpty(storageId))
            {
                throw new RequestNullException();
            }

            AuthenticationService.CheckAuthorized();

            return await StorageRepository.GetTemplates(storageId, cancellationToken);
        }
        
        /// <summary>
        /// TestConnection and TestConnectionServer return no value, so a failed test can only
        /// surface as an exception from the repository.
        /// </summary>
        public async Task TestConnection(string storageId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrEmpty(storageId))
            {
                throw new RequestNullException();
            }

            AuthenticationService.CheckAuthorized();

            await StorageRepository.TestConnection(storageId, cancellationToken);
        }
        
        public async Task TestConnectionServer(string storageId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrEmpty(storageId))
            {
                throw new RequestNullException();
            }

            AuthenticationService.CheckAuthorized();

            await StorageRepository.TestConnectionServer(storageId, cancellationToken);
        }
        
        /// <summary>
        /// The version check result comes back from the repository unchanged.
        /// </summary>
        public async Task<ICheckStorageVersion> CheckStorageVersion(string storageId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrEmpty(storageId))
            {
                throw new RequestNullException();
            }

            AuthenticationService.CheckAuthorized();

            return await StorageRepository.CheckStorageVersion(storageId, cancellationToken);
        }
        
        /// <summary>
        /// The whole migration request is forwarded; only the request object itself is checked for
        /// null.
        /// </summary>
        public async Task MigrateStorage(IMigrateStorageRequest request, CancellationToken cancellationToken = default)
        {
            if (request == null)
            {
                throw new RequestNullException();
            }

            AuthenticationService.CheckAuthorized();

            await StorageRepository.MigrateStorage(request, cancellationToken);
        }
    }
}
