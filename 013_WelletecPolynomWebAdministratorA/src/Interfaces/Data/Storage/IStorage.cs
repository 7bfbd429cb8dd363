/*
 * Public view of a configured storage: its id, name, database type, server address and port,
 * catalog and user name; no password member appears here.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Enums;
using Welletec.Polynom.Web.Administrator.Api.Models.Responses.Storage;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Data.Storage
{
    [JsonDerivedType(typeof(Models.Responses.Storage.Storage))]
    [JsonPolymorphic(UnknownDerivedTypeHandling =  JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IStorage
    {
        public string Id {get; set;}
        public string Name {get; set;}
        /// <summary>
        /// Serialized as a number, because DbmsTypes has no string enum converter.
        /// </summary>
        public DbmsTypes ProviderType {get; set;}
        public string? DataSource {get; set;}
        public int Port {get; set;}
        public string InitialCatalog {get; set;}
        public string? UserName {get; set;}
    }
}
