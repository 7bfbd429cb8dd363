using System;

namespace Welletec
{
	/// <summary>
	/// Предоставляет данные для события <see cref="LoggerBase.EntryAdded"/>.
	/// </summary>
	public class LogEntryAddedEventArgs : EventArgs
	{
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="LogEntryAddedEventArgs"/> с указанными параметрами.
		/// </summary>
		/// <param name="entry">Запись в журнале.</param>
		internal LogEntryAddedEventArgs(LogEntry entry)
		{
			// Rejects a null entry. The constructor is internal, so only this assembly creates
			// these arguments.
			Entry = entry ?? throw new ArgumentNullException(nameof(entry));
		}

		/// <summary>
		/// Возвращает запись в журнале.
		/// </summary>
		public LogEntry Entry { get; }
	}
}
