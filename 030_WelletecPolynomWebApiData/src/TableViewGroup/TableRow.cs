using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Classification;

namespace Welletec.Polynom.Web.Api.Data.TableViewGroup;

/// <summary>
/// Строка таблицы
/// </summary>
public class TableRow : IdentifiableObject
{
    /// <summary>
    /// Объект классификации
    /// </summary>
    public ClassificationObject? Owner { get; set; } = null;

    /// <summary>
    /// Коллекция ячеек
    /// </summary>
    public List<TableCell>? Cells { get; set; } = null;
}
