using Welletec.Polynom.Engine.Metamodel;

namespace Welletec.Polynom.Wrapper.EventLogRecords
{
  /// <summary>
  /// Данные класса "Корень журнала".
  /// </summary>
  public interface IEventLogRootData : IRecordsGroupData
  {
    /// <summary>
    /// Автоматическая очистка журнала событий. Если задано ИСТИНА - перед триггерной обработкой метода вывода события дополнительно выполняется очистка журнала.
    /// </summary>
    bool AutoClear { get; set; }

    /// <summary>
    /// Время хранения записей в Журнале событий в днях.
    /// </summary>
    int HistoryStorageTimeInDays { get; set; }

    /// <summary>
    /// Признак включения записи событий в журнал на базовом уровне. Если задано ИСТИНА - в этом сервере выполняется запись в журнал событий. Если же задано ЛОЖЬ - не выполняется.
    /// </summary>
    bool IsEventLogEnabledGlobal { get; set; }
  }
}
