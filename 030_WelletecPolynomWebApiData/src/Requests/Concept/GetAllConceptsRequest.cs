/*
 * Paginated listing request that adds an optional FilterString. The paging fields come from
 * PaginatedRequest, and a body without the filter leaves FilterString null.
 */
using Welletec.Polynom.Web.Api.Data.Converters;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Concept;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Requests.Concept
{
    public class GetAllConceptsRequest : PaginatedRequest, IGetAllConceptsRequest
    {
        /// <inheritdoc/>
        public string? FilterString { get; set; }
    }
}
