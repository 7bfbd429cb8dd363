/*
 * Request data for a text search over a set of scopes, filtered by object type and returned page
 * by page.
 */
using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Search;

public class SearchRequest: WebApiRequest, ISearchRequest
{
    public string SearchText { get; set; }
    /// <summary>
    /// Scopes starts empty for each instance, while SearchText has no default and stays null unless
    /// set.
    /// </summary>
    public List<IIdentifiableObject> Scopes { get; set; } = [];
    public FilterType ObjectTypeFilter { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
