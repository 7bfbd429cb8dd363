/*
 * Adds StorageId to what AuthorizationInfoRequest carries.
 * StorageRepository.ChangeAuthorizationInfo uses it to find the entry whose saved UserName and
 * Password it replaces.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.Auth;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Responses.Storage
{
    public class ChangeAuthorizationInfoRequest : AuthorizationInfoRequest, IChangeAuthorizationInfoRequest
    {
        /// <inheritdoc/>
        public string StorageId { get; set; }
    }
}
