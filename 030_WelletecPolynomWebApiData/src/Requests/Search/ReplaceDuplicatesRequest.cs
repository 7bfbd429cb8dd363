/*
 * Request data that carries duplicate object items to replace. It has the same shape as
 * DeleteDuplicatesRequest.
 */
using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Search;

public class ReplaceDuplicatesRequest : WebApiRequest, IReplaceDuplicatesRequest
{
    /// <summary>
    /// Each instance starts with its own empty list rather than null.
    /// </summary>
    public List<IDuplicateObjectItem> DuplicateItems { get; set; } = [];
}
