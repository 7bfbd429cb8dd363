/*
 * Binds a list of column definitions to a structure item. StructureItem stays null until assigned.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.TableView;

public class UserTableSettings : AccessControlObject, IUserTableSettings
{
    public IStructureItemWithTableSettings StructureItem { get; set; }
    public List<ITableColumnDefinition> TableColumnDefinitions { get; set; } = [];
}
