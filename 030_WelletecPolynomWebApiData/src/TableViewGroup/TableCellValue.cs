using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Settings;

namespace Welletec.Polynom.Web.Api.Data.TableViewGroup;

/// <summary>
/// Значение ячейки таблицы
/// </summary>
public class TableCellValue : IdentifiableObject
{
    /// <summary>
    /// Получает или задает объект, содержащий данные ячейки таблицы
    /// </summary>
    public IdentifiableObject? PropertyValue { get; set; }
}
