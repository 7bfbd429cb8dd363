namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable
{
  /// <summary>
  /// The values are set explicitly and do not follow declaration order: Reset is 4. Reordering the
  /// members keeps their values, but renumbering them changes how stored or compared reasons are
  /// read. The underlying type is uint, and default is None.
  /// </summary>
  public enum TableEventReason : uint
  {
    /// <summary>
    /// Событие возникло по неуказанной причине
    /// </summary>
    None = 0,

    /// <summary>
    /// Полный сброс таблицы
    /// </summary>
    Reset = 4,

    /// <summary>
    /// Изменился порядок сортировки
    /// </summary>
    SortOrderChanged = 1,

    /// <summary>
    /// Объекты стали видны (или невидны) из-за смены параметров видимости (фильтров и пр.)
    /// </summary>
    VisibleChanged = 2,

    /// <summary>
    /// Изменились условия фильтрации
    /// </summary>
    FiltersChanged = 3,

    /// <summary>
    /// Изменились уникальные значения
    /// </summary>
    UniqueObjectsChanged = 5,

    /// <summary>
    /// Изменилась видимость столбца
    /// </summary>
    ColumnVisibilityChanged = 6,
    // Members the application server's callers use.
    Add = 7,
    Update = 8,
    SetUniqueCellsValue = 9,
    ResetUniqueCellsValue = 10
  }
}
