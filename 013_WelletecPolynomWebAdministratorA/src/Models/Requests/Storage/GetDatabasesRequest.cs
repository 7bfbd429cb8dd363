/*
 * Request model with a provider, server address, port and credentials. The provider defaults to
 * `DbmsTypes.PostgreSql`, the port to 0, and the strings may be null.
 */
using Welletec.Polynom.Web.Administrator.Api.Enums;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.Storage
{
    public class GetDatabasesRequest : WebApiRequest, IGetDatabasesRequest
    {
        public DbmsTypes ProviderType { get; set; } = DbmsTypes.PostgreSql;

        public string? DataSource { get; set; }

        public int Port { get; set; }

        public string? UserName { get; set; }

        public string? Password { get; set; }
    }
}
