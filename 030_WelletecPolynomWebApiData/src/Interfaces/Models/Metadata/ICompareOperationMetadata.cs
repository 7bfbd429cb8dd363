using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Metadata;
using Welletec.Polynom.Web.Api.Data.Search;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Metadata;

/// <summary>
/// No subtype is registered: no class of this assembly implements it, so values are written as
/// the interface's members.
/// </summary>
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
