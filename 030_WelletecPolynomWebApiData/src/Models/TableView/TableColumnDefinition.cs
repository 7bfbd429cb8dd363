/*
 * Stores one column entry for table settings: a property qualifier, an optional measure unit and a
 * string Id.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;

namespace Welletec.Polynom.Web.Api.Data.Models.TableView;

public class TableColumnDefinition : AccessControlObject, ITableColumnDefinition
{
    /// <summary>
    /// The qualifier is typed as IPropertyQualifier, unlike the plain identifiable references that
    /// ColumnFilterData and ColumnOrderData use.
    /// </summary>
    public IPropertyQualifier PropertyQualifier { get; set; }
    public IMeasureUnit MeasureUnit { get; set; }
    public string Id { get; set; }
}
