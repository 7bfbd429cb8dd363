/*
 * Describes one page of a table for a structure item, together with the column filters and sort
 * orders to send; PageNumber and PageSize are 0 when not set.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Table;
public class GetTableRequest : WebApiRequest, IGetTableRequest {
    public IIdentifiableObject StructureItem {
        get; set;
    }

    public int PageNumber {
        get; set;
    }
    public int PageSize {
        get; set;
    }
    /// <summary>
    /// Filters and Sorting start as empty lists, so code reading them gets a list rather than null
    /// unless a caller assigns null.
    /// </summary>
    public List<IColumnFilterData> Filters { get; set; } = [];
    public List<IColumnOrderData> Sorting {
        get; set;
    } = [];
}
