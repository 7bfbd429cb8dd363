using Welletec.Polynom.Web.Api.Data.Definition;
using Welletec.Polynom.Web.Api.Data.ValueData.Table;

namespace Welletec.Polynom.Web.Api.Data.ValueData;

/// <summary>
/// Данные значения свойства типа таблица
/// </summary>
public class TablePropertyValueData : PropertyValueData
{
    public TablePropertyValueData()
    {
        // Fixes DataType as Table; Columns and Rows both start as empty lists, not null.
        DataType = PropertyDataType.Table;
    }

    /// <summary>
    /// Колонки таблицы
    /// </summary>
    public List<TablePropertyColumn> Columns { get; set; } = [];

    /// <summary>
    /// Строки таблицы
    /// </summary>
    public List<TablePropertyRow> Rows { get; set; } = [];
}
