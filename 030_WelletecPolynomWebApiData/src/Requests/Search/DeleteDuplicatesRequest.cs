/*
 * Request data that carries the duplicate object items to delete.
 */
using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Search;

public class DeleteDuplicatesRequest : WebApiRequest, IDeleteDuplicatesRequest
{
    /// <summary>
    /// Each instance starts with its own empty list, so a request with no items holds an empty
    /// collection rather than null.
    /// </summary>
    public List<IDuplicateObjectItem> DuplicateItems { get; set; } = [];
}
