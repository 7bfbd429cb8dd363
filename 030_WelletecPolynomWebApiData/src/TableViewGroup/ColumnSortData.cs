using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Data.TableViewGroup;

/// <summary>
/// Данные колонки для сортировки
/// </summary>
public class ColumnSortData
{
    /// <summary>
    /// Квалификатор свойства
    /// </summary>
    public IdentifiableObject? PropertyQualifier { get; set; } = null;

    /// <summary>
    /// Тип сортировки
    /// </summary>
    public OrderType OrderType { get; set; } = OrderType.None;
}
