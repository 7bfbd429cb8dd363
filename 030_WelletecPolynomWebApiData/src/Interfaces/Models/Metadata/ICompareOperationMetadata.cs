using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Metadata;
using Welletec.Polynom.Web.Api.Data.Search;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Metadata;

/// <summary>
/// CompareOperationMetadata is the only registered subtype; unknown discriminators fall back to the
/// base type.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(CompareOperationMetadata))]
public interface ICompareOperationMetadata
{
    /// <summary>
    /// Operation is a plain int, so its meaning lives with whatever produced the value.
    /// </summary>
    int Operation { get; set; }
    bool IsNullValue { get; set; }
    string DisplayName { get; set; }
    List<ICompareOptionMetadata> CompareOptionsMetadata { get; set; }
}
