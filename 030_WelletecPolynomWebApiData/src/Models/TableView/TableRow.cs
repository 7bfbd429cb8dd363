/*
 * Holds one table row: the classification object it belongs to, its cells and an access right.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;
using Welletec.Polynom.Web.Api.Data.Models.Security;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.TableView;

public class TableRow : ClassificationAccessRight, ITableRow
{
    public IClassificationObject Owner { get; set; }
    public List<ITableCell> Cells { get; set; } = [];
    /// <summary>
    /// New rows start with Read rights unless a caller assigns another value.
    /// </summary>
    public AccessRights AccessRight { get; set; } = AccessRights.Read;
}
