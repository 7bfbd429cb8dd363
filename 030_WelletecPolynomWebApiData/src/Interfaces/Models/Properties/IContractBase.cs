using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Properties;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Properties.ContractBase))]
public interface IContractBase : INamedObject
{
    string Id { get; set; }
    string? AbsoluteCode { get; set; }
    string? Code { get; set; }
    string? Description { get; set; }
    bool IsSystemObject { get; set; }
    bool WriteAccess { get; set; }
}
