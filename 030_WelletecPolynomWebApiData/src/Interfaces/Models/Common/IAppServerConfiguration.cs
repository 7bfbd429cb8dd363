using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Common;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Common;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Common.AppServerConfiguration))]
public interface IAppServerConfiguration
{
    string Address { get; set; }
    string Port { get; set; }
}
