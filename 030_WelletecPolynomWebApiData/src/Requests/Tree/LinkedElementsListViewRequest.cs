/*
 * Pages through the linked elements of one element id with an optional text filter; FilterString
 * starts empty rather than null.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tree;

using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Tree;
public class LinkedElementsListViewRequest : WebApiRequest, ILinkedElementsListViewRequest {
    public int ElementId { get; set; }

    public int PageNumber { get; set; }

    public int PageSize { get; set; }

    public string FilterString { get; set; } = "";

}
