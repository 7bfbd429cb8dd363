/*
 * Links a cell to its column and to the property value it shows, both held as identifiable
 * references.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.TableView;

public class TableCell : AccessControlObject, ITableCell
{
    public IIdentifiableObject Column { get; set; }
    public IIdentifiableObject PropertyValue { get; set; }
}
