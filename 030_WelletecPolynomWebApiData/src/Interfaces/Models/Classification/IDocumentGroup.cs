using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Classification;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Classification.DocumentGroup))]
public interface IDocumentGroup : IClassifiableGroup
{
    string Id { get; set; }
    bool? IsEntry { get; set; }
    string? ClassId { get; set; }
}
