/*
 * Describes one table column: its sort order, contract, property definition, display name, filter
 * text and value, measure unit, property qualifier and filter capability.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.TableView;

public class TableColumn : AccessControlObject, ITableColumn
{
    public OrderType OrderType { get; set; }
    public INamedObject Contract { get; set; }
    public IPropertyDefinitionBase Definition { get; set; }
    public string DisplayName { get; set; }
    /// <summary>
    /// Filter, FilterValue, IsFiltered and CanFilter are independent members, so IsFiltered can be
    /// true while FilterValue is null, and nothing here prevents it.
    /// </summary>
    public string Filter { get; set; }
    public IIdentifiableObject FilterValue { get; set; }
    public bool IsFiltered { get; set; }
    public IMeasureUnit MeasureUnit { get; set; }
    public IIdentifiableObject PropertyQualifier { get; set; }
    public bool CanFilter { get; set; }
}
