using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Common;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Common;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Common.PluginInfoResponse))]
public interface IPluginInfoResponse
{
    bool IsSystem { get; set; }
    string Name { get; set; }
    string Supplier { get; set; }
    string Version { get; set; }
}
