using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Common;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Common;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Common.AboutResponse))]
public interface IAboutResponse
{
    string StorageVersion { get; set; }
    string ProductVersion { get; set; }
    string ServerVersion { get; set; }
    string WebServerVersion { get; set; }
}
