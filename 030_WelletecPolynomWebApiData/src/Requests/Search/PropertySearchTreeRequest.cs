/*
 * Extends the property search with classification tree options, a text filter and tree filter
 * options.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;

namespace Welletec.Polynom.Web.Api.Data.Requests.Search;

public class PropertySearchTreeRequest : PropertySearchRequest, IPropertySearchTreeRequest
{
    /// <summary>
    /// Options and FilterOptions start at their enums' Default members.
    /// </summary>
    public ClassificationTreeOptions Options { get; set; } = ClassificationTreeOptions.Default;
    /// <summary>
    /// Starts as an empty string, not null.
    /// </summary>
    public string FilterString { get; set; } = "";
    public TreeFilterOptions FilterOptions { get; set; } = TreeFilterOptions.Default;
}
