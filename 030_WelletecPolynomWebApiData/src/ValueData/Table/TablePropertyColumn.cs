using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Data.ValueData.Table;

/// <summary>
/// Табличная колонка
/// </summary>
public class TablePropertyColumn : IdentifiableObject
{
    /// <summary>
    /// Starts as null and must be set by the code that builds the column.
    /// </summary>
    public IdentifiableObject TablePropertyDefinitionColumn { get; set; } = null!;

    /// <summary>
    /// Ширина колонки
    /// </summary>
    public int Width { get; set; }
}
