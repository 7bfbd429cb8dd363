/*
 * Wraps a single property value reference for a table cell, with no column link.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.TableView;

public class TableCellValue : AccessControlObject, ITableCellValue
{
    public IIdentifiableObject PropertyValue { get; set; }
}
