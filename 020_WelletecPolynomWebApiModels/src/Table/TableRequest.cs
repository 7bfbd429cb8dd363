/*
 * Carries page number and size for IPaginatedRequest, a group, and column filter and sort lists;
 * Group, Filters and Sorts start as new instances, paging values at zero.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.TableViewGroup;
using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Table
{
    public class TableRequest: WebApiRequest, IPaginatedRequest
    {
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
        public IdentifiableObject Group { get; set; } = new IdentifiableObject();
        public List<ColumnFilterData> Filters { get; set; } = new List<ColumnFilterData>();
        public List<ColumnSortData> Sorts { get; set; } = new List<ColumnSortData>();
    }
}
