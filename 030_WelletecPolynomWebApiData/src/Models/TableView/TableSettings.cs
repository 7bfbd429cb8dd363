/*
 * Holds only a list of column definitions, which starts empty.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.TableView;

public class TableSettings : AccessControlObject, ITableSettings
{
    public List<ITableColumnDefinition> TableColumnDefinitions { get; set; } = [];
}
