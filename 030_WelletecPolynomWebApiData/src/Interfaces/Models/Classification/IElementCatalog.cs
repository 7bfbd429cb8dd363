using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Classification;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Classification.ElementCatalog))]
public interface IElementCatalog : IClassifiableCatalog
{
    string Id { get; set; }
    IIdentifiableObject Reference { get; set; }
    string? Description { get; set; }
    bool? IsEntry { get; set; }
}
