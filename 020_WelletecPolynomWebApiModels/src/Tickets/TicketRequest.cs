/*
 * Describes a paged query over tickets of one table type, with column filters and sorts. Both
 * lists start empty rather than null, and the members match TicketTableRequest field for field.
 */
using Welletec.Polynom.Web.Api.Data.Tickets;
using Welletec.Polynom.Web.Api.Data.TableViewGroup;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Tickets
{
    public class TicketRequest: WebApiRequest, IPaginatedRequest
    {
        public TicketTableType TicketTableType { get; set; }

        public int PageNumber { get; set; }

        public int PageSize { get; set; }

        public List<ColumnFilterData> Filters { get; set; } = new List<ColumnFilterData>();

        public List<ColumnSortData> Sorts { get; set; } = new List<ColumnSortData>();
    }
}
