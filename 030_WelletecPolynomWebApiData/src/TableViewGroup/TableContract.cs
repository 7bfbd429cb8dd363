using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Data.TableViewGroup;

/// <summary>
/// Контракт
/// </summary>
public class TableContract : NamedObject
{
    /// <summary>
    /// Список свойств контракта
    /// </summary>
    public List<TableContractProperty> Properties { get; set; } = [];
}
