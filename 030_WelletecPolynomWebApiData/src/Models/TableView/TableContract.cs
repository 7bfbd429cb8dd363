/*
 * Groups a contract's table properties under a named object.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.TableView;

public class TableContract : NamedObject, ITableContract
{
    [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
    public bool WriteAccess { get; set; }
    /// <summary>
    /// Properties starts as an empty list, so it is never null for a new instance.
    /// </summary>
    public List<ITableContractProperty> Properties { get; set; } = [];
}
