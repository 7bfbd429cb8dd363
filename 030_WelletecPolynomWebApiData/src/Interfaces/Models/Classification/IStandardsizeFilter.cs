using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Classification;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Classification.StandardsizeFilter))]
public interface IStandardsizeFilter
{
    IIdentifiableObject? Material { get; set; }
    string? FilterString { get; set; }
    FilterMode FilterMode { get; set; }
    Optional<bool> HasAssortmentInstances { get; set; }
}
