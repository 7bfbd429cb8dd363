using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Definition;
using Welletec.Polynom.Web.Api.Data.PropertyContainer;

namespace Welletec.Polynom.Web.Api.Data.TableViewGroup;

/// <summary>
/// Таблица
/// </summary>
public class Table : IdentifiableObject
{
    /// <summary>
    /// Объект - владелец
    /// </summary>
    private IdentifiableObject Owner { get; }

    /// <summary>
    /// Получает или задает номер страницы для таблицы
    /// </summary>
    public int PageNumber { get; set; }

    /// <summary>
    /// Получает или задает количество элкменов на странице
    /// </summary>
    public int PageSize { get; set; }

    /// <summary>
    /// Получает или задает общее количество страниц в таблице
    /// </summary>
    public int TotalPages { get; set; }

    /// <summary>
    /// Получает или задает общее количество элементов в таблице
    /// </summary>
    public int TotalCount { get; set; }

    /// <summary>
    /// Получает признак того, есть ли предыдущая(непустая) страница для данной таблицы
    /// </summary>
    public bool HasPreviousPage => PageNumber > 1;

    /// <summary>
    /// Признак того, есть ли следующая(непустая) страница для данной таблицы
    /// </summary>
    public bool HasNextPage => PageNumber < TotalPages;

    /// <summary>
    /// Values can be replaced, while Definitions, MeasureEntities and Contracts are getter-only and
    /// are only filled. HasNextPage depends on TotalPages: with PageNumber 3 and TotalPages 3 it is
    /// false, and HasPreviousPage is true from page 2 on.
    /// </summary>
    public AblePropertyValues Values { get; set; } = new();

    public AblePropertyDefinitions Definitions { get; } = new();

    public AbleMeasureEntities MeasureEntities { get; } = new();

    public List<Contract> Contracts { get; } = [];

    public List<TableColumn> Columns { get; set; } = [];

    public List<TableRow> Rows { get; set; } = [];
}
