/*
 * Request to create a user in one storage. StorageId selects the entry, and
 * StorageRepository.CreatePolynomUser passes the request's UserName and Password on.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.Auth;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Responses.Storage
{
    public class CreatePolynomUserRequest : AuthorizationInfoRequest, ICreatePolynomUserRequest
    {
        /// <inheritdoc/>
        public string StorageId { get; set; }
    }
}
