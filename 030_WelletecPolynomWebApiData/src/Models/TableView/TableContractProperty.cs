/*
 * Marks whether a contract property is selected for display in a table.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.TableView;

public class TableContractProperty : NamedObject, ITableContractProperty
{
    /// <summary>
    /// IsSelected starts false, so new properties are unselected until set.
    /// </summary>
    public bool IsSelected { get; set; }

    [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
    public bool WriteAccess { get; set; }
}
