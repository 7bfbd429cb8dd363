using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Models.Classification;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Classification.ElementGroup))]
public interface IElementGroup : IClassifiableGroup
{
    string Id { get; set; }
    Applicability Applicability { get; set; }
    bool? IsEntry { get; set; }
    string? ClassId { get; set; }
    bool? IsAllPartSizesTab { get; set; }
}
