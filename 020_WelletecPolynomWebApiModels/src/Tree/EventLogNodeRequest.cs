/*
 * Adds a parent node and a page number and size to the event log tree request. It also implements
 * the paginated request interface.
 */
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class EventLogNodeRequest : EventLogTreeRequest, IPaginatedRequest
    {
        public IdentifiableObjectRequest ParentNodeObject { get; set; }

        public int PageNumber { get; set; }

        public int PageSize { get; set; }
    }
}
