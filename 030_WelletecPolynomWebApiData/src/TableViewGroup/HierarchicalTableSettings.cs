using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.PropertyContainer;

namespace Welletec.Polynom.Web.Api.Data.TableViewGroup;

/// <summary>
/// Настройки иерархии таблиц
/// </summary>
public class HierarchicalTableSettings : IdentifiableObject
{
    /// <summary>
    /// Получает или задает признак того, что настройки перегружены для текущей иерархии таблиц
    /// </summary>
    public bool IsOverridden { get; set; }

    /// <summary>
    /// Получает или задает признак того, что настройки унаследованы
    /// </summary>
    public bool Inherit { get; set; }

    /// <summary>
    /// Получает или задает объект от которого унаследованы настройки
    /// </summary>
    public NamedObject? InheritedFrom { get; set; }

    /// <summary>
    /// Colleciton with table columns
    /// </summary>
    public List<TableColumnDefinition>? TableColumnDefinitions { get; set; }

    /// <summary>
    /// Getter-only, so callers fill the existing collection instead of replacing it.
    /// TableColumnDefinitions, by contrast, may be null.
    /// </summary>
    public AbleMeasureEntities MeasureEntities { get; } = new();
}
