/*
 * Request model that adds a nullable session id string to the `WebApiRequest` base.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Auth;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.Auth
{
    public class StorageSignOutRequest : WebApiRequest, IStorageSignOutRequest
    {
        public string? SessionId { get; set; }
    }
}
