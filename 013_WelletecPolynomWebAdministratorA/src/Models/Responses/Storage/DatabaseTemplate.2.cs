/*
 * Concrete template record. Name, DatabaseName and Path start as empty strings rather than null,
 * Description may stay null, and Size starts at 0.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Data.Storage;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Responses.Storage
{
    public class DatabaseTemplate : IDatabaseTemplate
    {
        public string Name {get; set;} = string.Empty;
        public string? Description {get; set;}
        public string DatabaseName {get; set;} = string.Empty;
        public string Path {get; set;} = string.Empty;
        public int Size {get; set;}
    }
}
