/*
 * Request model that adds a storage id as a string plus a user name and a password, all nullable,
 * to `WebApiRequest`.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Auth;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.Auth
{
    public class StorageSignInRequest : WebApiRequest, IStorageSignInRequest
    {
        public string? StorageId { get; set; }

        public string? UserName { get; set; }

        public string? Password { get; set; }
    }
}
