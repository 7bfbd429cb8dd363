using System;

namespace Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model.TreeView
{
  /// <summary>
  /// Информация для фильтрации элементов в дереве журнала событий.
  /// </summary>
  public class EventLogTreeViewFilterInformation
  {
    /// <summary>
    /// Конструктор.
    /// </summary>
    public EventLogTreeViewFilterInformation()
    {
    }

    /// <summary>
    /// Получить или установить начало интервала времени.
    /// </summary>
    public DateTime? From { get; set; }

    /// <summary>
    /// Получить или установить конец интервала времени.
    /// </summary>
    public DateTime? To { get; set; }

    /// <summary>
    /// Получить или установить текст.
    /// </summary>
    public string Text { get; set; }
  }
}
