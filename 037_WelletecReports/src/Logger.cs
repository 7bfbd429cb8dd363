using System.Text;

namespace Welletec.Reports
{
  /// <summary>
  /// Реализует логгер.
  /// </summary>
  public class Logger : LoggerBase
  {
    /// <summary>
    /// Current is created once per process, on first access to Logger.
    /// </summary>
    static Logger()
    {
      Current = Create(nameof(Reports));
    }

    /// <summary>
    /// Создает экземпляр класса <see cref="Logger"/>.
    /// </summary>
    public Logger()
      : base("ReportsLogger")
    {
    }

    /// <summary>
    /// Получает текущий экземпляр.
    /// </summary>
    public static LoggerBase Current
    {
      get;
    }

    /// <summary>
    /// Выполняет сохранение лога в файл.
    /// </summary>
    /// <param name="filePath">Путь к сохраняемому файлу.</param>
    public void Save(string filePath)
    {
      var builder = new StringBuilder();
      char separator = ';';
      var first = true;
      // Entries are kept newest-first by AddEntry, so iterating backward writes them oldest-first.
      for (int i = Entries.Count - 1; i >= 0; i--)
      {
        var entry = Entries[i];
        // The header is written only when at least one entry exists. An empty log produces an
        // empty file.
        if (first)
        {
          string headerLine = $"Time{separator}Level{separator}Message";
          builder.AppendLine(headerLine);
          first = false;
        }

        // Fields are not quoted or escaped, so a message containing ';' or a line break shifts the
        // CSV columns.
        builder.AppendLine($"{entry.Time}{separator}{entry.Level}{separator}{entry.Message}");
        if (!string.IsNullOrEmpty(entry.Description))
          builder.AppendLine(entry.Description);
      }

      try
      {
        File.WriteAllText(filePath, builder.ToString());
      }
      catch (Exception ex)
      {
        // The failure is logged through Current, which may be a different instance from this one,
        // and then rethrown to the caller.
        Current.Error(Resources.FailedToSaveFile, ex.Message);
        throw;
      }
    }

    /// <summary>
    /// Выполняет логгирование сообщения.
    /// </summary>
    /// <param name="message">Сообщение.</param>
    /// <param name="description">Описание.</param>
    /// <param name="displayMethod">Способ отображения сообщения.</param>
    public override void Debug(string message, string description, LogEntryDisplayMethod displayMethod)
    {
      RaiseEntryAdded(LogEntryLevel.Debug, message, description, displayMethod);
    }

    /// <summary>
    /// Выполняет логгирование сообщения.
    /// </summary>
    /// <param name="message">Сообщение.</param>
    /// <param name="description">Описание.</param>
    /// <param name="displayMethod">Способ отображения сообщения.</param>
    public override void Error(string message, string description, LogEntryDisplayMethod displayMethod)
    {
      RaiseEntryAdded(LogEntryLevel.Error, message, description, displayMethod);
    }

    /// <summary>
    /// Выполняет логгирование сообщения.
    /// </summary>
    /// <param name="message">Сообщение.</param>
    /// <param name="description">Описание.</param>
    /// <param name="displayMethod">Способ отображения сообщения.</param>
    public override void Fatal(string message, string description, LogEntryDisplayMethod displayMethod)
    {
      RaiseEntryAdded(LogEntryLevel.Fatal, message, description, displayMethod);
    }

    /// <summary>
    /// Выполняет логгирование сообщения.
    /// </summary>
    /// <param name="message">Сообщение.</param>
    /// <param name="description">Описание.</param>
    /// <param name="displayMethod">Способ отображения сообщения.</param>
    public override void Info(string message, string description, LogEntryDisplayMethod displayMethod)
    {
      RaiseEntryAdded(LogEntryLevel.Information, message, description, displayMethod);
    }

    /// <summary>
    /// Выполняет логгирование сообщения.
    /// </summary>
    /// <param name="message">Сообщение.</param>
    /// <param name="description">Описание.</param>
    /// <param name="displayMethod">Способ отображения сообщения.</param>
    public override void Trace(string message, string description, LogEntryDisplayMethod displayMethod)
    {
      RaiseEntryAdded(LogEntryLevel.Trace, message, description, displayMethod);
    }

    /// <summary>
    /// Выполняет логгирование сообщения.
    /// </summary>
    /// <param name="message">Сообщение.</param>
    /// <param name="description">Описание.</param>
    /// <param name="displayMethod">Способ отображения сообщения.</param>
    public override void Warn(string message, string description, LogEntryDisplayMethod displayMethod)
    {
      RaiseEntryAdded(LogEntryLevel.Warning, message, description, displayMethod);
    }

    /// <summary>
    /// Добавляет запись в журнал сообщений.
    /// </summary>
    /// <param name="entry">Запись.</param>
    protected override void AddEntry(LogEntry entry)
    {
      // Inserting at index 0 keeps the newest entry first. The lock covers only this insertion,
      // and Save reads without it.
      lock (Entries)
        Entries.Insert(0, entry);
    }
  }
}
