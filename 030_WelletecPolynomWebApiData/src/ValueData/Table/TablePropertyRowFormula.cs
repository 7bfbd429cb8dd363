using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Data.ValueData.Table;

/// <summary>
/// Оболочка для формулы в строке таблицы
/// </summary>
public class TablePropertyRowFormula
{
    /// <summary>
    /// Формула
    /// </summary>
    public IdentifiableObject Formula { get; set; } = null!;

    /// <summary>
    /// Колонка
    /// </summary>
    public int ColumnNumber { get; set; }

    /// <summary>
    /// Строка
    /// </summary>
    public int RowNumber { get; set; }
}
