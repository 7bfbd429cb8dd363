/*
 * A table cell that pairs a column reference with the property value shown in it.
 */
using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Data.TableViewGroup;

/// <summary>
/// Ячейка таблицы
/// </summary>
public class TableCell : IdentifiableObject
{
    public IdentifiableObject? Column { get; set; }

    public IdentifiableObject? PropertyValue { get; set; }
}
