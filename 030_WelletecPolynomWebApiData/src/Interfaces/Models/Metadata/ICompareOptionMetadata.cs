using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Metadata;
using Welletec.Polynom.Web.Api.Data.Search;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Metadata;

/// <summary>
/// CompareOptionMetadata is the only registered subtype; unknown discriminators fall back to the
/// base type.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(CompareOptionMetadata))]
public interface ICompareOptionMetadata
{
    /// <summary>
    /// Option is a plain int paired with a display name for presentation.
    /// </summary>
    int Option { get; set; }
    string DisplayName { get; set; }
}
