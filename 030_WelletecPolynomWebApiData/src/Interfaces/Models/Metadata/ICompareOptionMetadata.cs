using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Metadata;
using Welletec.Polynom.Web.Api.Data.Search;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Metadata;

/// <summary>
/// No subtype is registered: no class of this assembly implements it, so values are written as
/// the interface's members.
/// </summary>
public interface ICompareOptionMetadata
{
    /// <summary>
    /// Option is a plain int paired with a display name for presentation.
    /// </summary>
    int Option { get; set; }
    string DisplayName { get; set; }
}
