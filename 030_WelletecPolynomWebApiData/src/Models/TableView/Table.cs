/*
 * Holds one page of tabular data: the owner, paging counters, contracts, property values and
 * definitions, measure data, concepts, columns and rows.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;
using Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.TableView;

public class Table : AccessControlObject, ITable
{
    public IIdentifiableObject Owner { get; set; }
    /// <summary>
    /// TotalPages and TotalCount are set by the caller and are not computed here from PageSize.
    /// </summary>
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
    public int TotalPages { get; set; }
    public int TotalCount { get; set; }
    /// <summary>
    /// Pages count from 1. With PageNumber 3 and TotalPages 3, HasPreviousPage is true and
    /// HasNextPage is false. With PageNumber 1 and TotalPages 0, both are false.
    /// </summary>
    public bool HasPreviousPage => PageNumber > 1;
    public bool HasNextPage => PageNumber < TotalPages;
    public List<IContractRef> AllContracts { get; set; } = [];
    public IAblePropertyValues Values { get; set; } = new AblePropertyValues();
    public IAblePropertyDefinitions Definitions { get; set; } = new AblePropertyDefinitions();
    public IAbleMeasureEntities MeasureEntities { get; set; } = new AbleMeasureEntities();
    public IAbleMeasureUnits MeasureUnits { get; set; } = new AbleMeasureUnits();
    /// <summary>
    /// Concepts has no setter, so the list can be filled but never replaced.
    /// </summary>
    public List<IConcept> Concepts { get; } = [];
    public List<ITableColumn> Columns { get; set; } = [];
    public List<ITableRow> Rows { get; set; } = [];
}
