/*
 * Describes a template that a database can be created from: its name, an optional description, the
 * database name, a path and a size.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Models.Responses.Storage;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Data.Storage
{
    /// <summary>
    /// An unknown implementation is serialized with only this interface's members.
    /// </summary>
    [JsonDerivedType(typeof(DatabaseTemplate))]
    [JsonPolymorphic(UnknownDerivedTypeHandling =  JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IDatabaseTemplate
    {
        public string Name {get; set;}
        public string? Description {get; set;}
        public string DatabaseName {get; set;}
        public string Path {get; set;}
        public int Size {get; set;}
    }
}
