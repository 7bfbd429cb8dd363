using System;

namespace Welletec
{
	/// <summary>
	/// Запись в журнале записей.
	/// </summary>
	public class LogEntry
	{
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="LogEntry"/> с указанными параметрами.
		/// </summary>
		/// <param name="loggerName">Имя журнала записей, в который добавлена запись.</param>
		/// <param name="level">Уровень важности записи.</param>
		/// <param name="message">Содержимое записи.</param>
		/// <param name="description">Описание записи.</param>
		/// <param name="displayMethod">Метод отображения записи.</param>
		public LogEntry(
			string loggerName, LogEntryLevel level, string message, string description, LogEntryDisplayMethod displayMethod)
		{
			this.LoggerName = loggerName;
			// Local clock time taken when the entry is constructed.
			this.Time = DateTime.Now;
			this.Level = level;
			// A null message or description becomes an empty string, so consumers never see null
			// in these two properties. LoggerName is kept exactly as given.
			this.Message = message ?? string.Empty;
			this.Description = description ?? string.Empty;
			this.DisplayMethod = displayMethod;
			// Every entry starts unread, and only outside code sets the flag.
			this.IsReaded = false;
		}

		/// <summary>
		/// Возвращает имя журнала записей, в который добавлена запись.
		/// </summary>
		public string LoggerName { get; }

		/// <summary>
		/// Возвращает время создания записи.
		/// </summary>
		public DateTime Time { get; }

		/// <summary>
		/// Возвращает уровень важности записи.
		/// </summary>
		public LogEntryLevel Level { get; }

		/// <summary>
		/// Возвращает содержимое записи.
		/// </summary>
		public string Message { get; }

		/// <summary>
		/// Возвращает описание записи.
		/// </summary>
		public string Description { get; }

		/// <summary>
		/// Возвращает метод отображения записи.
		/// </summary>
		public LogEntryDisplayMethod DisplayMethod { get; }

		/// <summary>
		/// Возвращает или задает флаг прочтения записи.
		/// </summary>
		public bool IsReaded { get; set; }
	}
}
