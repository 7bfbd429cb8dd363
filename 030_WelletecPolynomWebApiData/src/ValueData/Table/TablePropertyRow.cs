using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Data.ValueData.Table;

/// <summary>
/// Табличная строка
/// </summary>
public class TablePropertyRow
{
    /// <summary>
    /// Список значений TablePropertyCellValue
    /// </summary>
    public List<IdentifiableObject> CellValues { get; set; } = [];
}
