using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Data.ValueData.Table;

/// <summary>
/// Оболочка для формулы в колонке таблицы
/// </summary>
public class TablePropertyColumnFormula : IdentifiableObject
{
    /// <summary>
    /// Формула
    /// </summary>
    public IdentifiableObject Formula { get; set; } = null!;

    /// <summary>
    ///  Определение свойства
    /// </summary>
    public IdentifiableObject PropertyDefinition { get; set; } = null!;
}
