/*
 * Concrete storage record. The default! initializers only silence nullable warnings, so Id, Name
 * and InitialCatalog hold null until set. ProviderType starts as None.
 */
using Welletec.Polynom.Web.Administrator.Api.Enums;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Data.Storage;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Responses.Storage
{
    public class Storage : IStorage
    {
        public string Id {get; set;} = default!;
        public string Name {get; set;} = default!;
        public DbmsTypes ProviderType {get; set;}
        public string? DataSource {get; set;}
        public int Port {get; set;}
        public string InitialCatalog {get; set;} = default!;
        public string? UserName {get; set;} = default!;
    }
}
