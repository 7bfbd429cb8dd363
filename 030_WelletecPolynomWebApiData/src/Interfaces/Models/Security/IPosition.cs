using System.Text.Json.Serialization;
using System;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Security;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Security.Position))]
public interface IPosition : INamedObject
{
    string Id { get; set; }
    string Description { get; set; }
    string Code { get; set; }
    string ExternalId { get; set; }
    bool WriteAccess { get; set; }
}
