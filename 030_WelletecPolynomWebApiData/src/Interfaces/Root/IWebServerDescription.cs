/*
 * Describes a web server by identifier, version string, product id and mode, with
 * WebServerDescription registered for serialization.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Models.Root;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Root;

[JsonPolymorphic( UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType )]
[JsonDerivedType( typeof( WebServerDescription ) )]

public interface IWebServerDescription
{

    string Identifier { get; set; }
    string Version { get; set; }
    /// <summary>
    /// Typed as Guid, so it serializes as the standard hyphenated string form.
    /// </summary>
    Guid ProductId { get; set; }
    WebServerMode Mode { get; set; }

}
