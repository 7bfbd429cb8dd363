using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Data.TableViewGroup;

/// <summary>
/// Данные колонки для фильтрации
/// </summary>
public class ColumnFilterData
{
    /// <summary>
    /// Квалификатор свойства 
    /// </summary>
    public IdentifiableObject? PropertyQualifier { get; set; } = null;

    /// <summary>
    /// Значение
    /// </summary>
    public IdentifiableObject? Value { get; set; } = null;
}
