using System.Collections.Generic;

namespace Welletec
{
	/// <summary>
	/// Представляет класс, позволяющий регистрировать сообщения в журнале записей по их обработке.
	/// </summary>
	public abstract class LoggerBase
	{
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="LoggerBase"/> с указанным именем журнала записей.
		/// </summary>
		/// <param name="name">Имя журнала записей.</param>
		protected LoggerBase(string name)
		{
			// Holds the newest entries first, at most 100. See AddEntry.
			Entries = new List<LogEntry>();

			// A null name becomes empty, so Name, the NLog logger lookup and each entry's
			// LoggerName are never null.
			Name = name ?? string.Empty;
		}

		/// <summary>
		/// Создает журнал записей.
		/// </summary>
		/// <param name="name">Имя журнала записей.</param>
		/// <returns>Журнал записей.</returns>
		public static LoggerBase Create(string name)
		{
			// Any exception while building the NLog-backed logger is swallowed and a ConsoleLogger
			// is returned instead, so that failure does not escape Create.
			try
			{
				return new NLogLogger(name);
			}
			catch (System.Exception)
			{
			}

			return new ConsoleLogger(name);
		}

		/// <summary>
		/// Регистрирует в журнале записей отладочное сообщение.
		/// </summary>
		/// <param name="message">Содержимое записи.</param>
		public void Debug(string message)
		{
			// The short overloads pass an empty description and LogEntryDisplayMethod.None to the
			// abstract three-argument form that subclasses implement.
			Debug(message, string.Empty, LogEntryDisplayMethod.None);
		}

		/// <summary>
		/// Регистрирует в журнале записей отладочное сообщение.
		/// </summary>
		/// <param name="message">Содержимое записи.</param>
		/// <param name="description">Описание записи.</param>
		public void Debug(string message, string description)
		{
			Debug(message, description, LogEntryDisplayMethod.None);
		}

		/// <summary>
		/// Регистрирует в журнале записей отладочное сообщение.
		/// </summary>
		/// <param name="message">Содержимое записи.</param>
		/// <param name="description">Описание записи.</param>
		/// <param name="displayMethod">Метод отображения записи.</param>
		public abstract void Debug(string message, string description, LogEntryDisplayMethod displayMethod);

		/// <summary>
		/// Регистрирует в журнале записей сообщение об ошибке.
		/// </summary>
		/// <param name="message">Содержимое записи.</param>
		public void Error(string message)
		{
			Error(message, string.Empty, LogEntryDisplayMethod.None);
		}

		/// <summary>
		/// Регистрирует в журнале записей сообщение об ошибке.
		/// </summary>
		/// <param name="message">Содержимое записи.</param>
		/// <param name="description">Описание записи.</param>
		public void Error(string message, string description)
		{
			Error(message, description, LogEntryDisplayMethod.None);
		}

		/// <summary>
		/// Регистрирует в журнале записей сообщение об ошибке.
		/// </summary>
		/// <param name="message">Содержимое записи.</param>
		/// <param name="description">Описание записи.</param>
		/// <param name="displayMethod">Метод отображения записи.</param>
		public abstract void Error(string message, string description, LogEntryDisplayMethod displayMethod);

		/// <summary>
		/// Регистрирует в журнале записей сообщение об ошибке.
		/// </summary>
		/// <param name="ex">Исключение, содержащее данные об ошибке.</param>
		public void Error(System.Exception ex)
		{
			// The message becomes "Source:Message" and the stack trace goes to the description. A
			// null StackTrace, as on an exception that was never thrown, ends up as an empty
			// description in the entry.
			Error(ex.Source + ":" + ex.Message, ex.StackTrace, LogEntryDisplayMethod.None);
		}

		/// <summary>
		/// Регистрирует в журнале записей сообщение о критической ошибке.
		/// </summary>
		/// <param name="message">Содержимое записи.</param>
		public void Fatal(string message)
		{
			Fatal(message, string.Empty, LogEntryDisplayMethod.None);
		}

		/// <summary>
		/// Регистрирует в журнале записей сообщение о критической ошибке.
		/// </summary>
		/// <param name="message">Содержимое записи.</param>
		/// <param name="description">Описание записи.</param>
		public void Fatal(string message, string description)
		{
			Fatal(message, description, LogEntryDisplayMethod.None);
		}

		/// <summary>
		/// Регистрирует в журнале записей сообщение о критической ошибке.
		/// </summary>
		/// <param name="message">Содержимое записи.</param>
		/// <param name="description">Описание записи.</param>
		/// <param name="displayMethod">Метод отображения записи.</param>
		public abstract void Fatal(string message, string description, LogEntryDisplayMethod displayMethod);

		/// <summary>
		/// Регистрирует в журнале записей сообщение о критической ошибке.
		/// </summary>
		/// <param name="ex">Исключение, содержащее данные об ошибке.</param>
		public void Fatal(System.Exception ex)
		{
			// Same layout as Error(Exception): source and message joined by a colon, with the
			// stack trace as the description.
			Fatal(ex.Source + ":" + ex.Message, ex.StackTrace, LogEntryDisplayMethod.None);
		}

		/// <summary>
		/// Регистрирует в журнале записей информационное сообщение. 
		/// </summary>
		/// <param name="message">Содержимое записи.</param>
		public void Info(string message)
		{
			Info(message, string.Empty, LogEntryDisplayMethod.None);
		}

		/// <summary>
		/// Регистрирует в журнале записей информационное сообщение. 
		/// </summary>
		/// <param name="message">Содержимое записи.</param>
		/// <param name="description">Описание записи.</param>
		public void Info(string message, string description)
		{
			Info(message, description, LogEntryDisplayMethod.None);
		}

		/// <summary>
		/// Регистрирует в журнале записей информационное сообщение. 
		/// </summary>
		/// <param name="message">Содержимое записи.</param>
		/// <param name="description">Описание записи.</param>
		/// <param name="displayMethod">Метод отображения записи.</param>
		public abstract void Info(string message, string description, LogEntryDisplayMethod displayMethod);

		/// <summary>
		/// Регистрирует в журнале записей сообщение о трассировке.
		/// </summary>
		/// <param name="message">Содержимое записи.</param>
		public void Trace(string message)
		{
			Trace(message, string.Empty, LogEntryDisplayMethod.None);
		}

		/// <summary>
		/// Регистрирует в журнале записей сообщение о трассировке.
		/// </summary>
		/// <param name="message">Содержимое записи.</param>
		/// <param name="description">Описание записи.</param>
		public void Trace(string message, string description)
		{
			Trace(message, description, LogEntryDisplayMethod.None);
		}

		/// <summary>
		/// Регистрирует в журнале записей сообщение о трассировке.
		/// </summary>
		/// <param name="message">Содержимое записи.</param>
		/// <param name="description">Описание записи.</param>
		/// <param name="displayMethod">Метод отображения записи.</param>
		public abstract void Trace(string message, string description, LogEntryDisplayMethod displayMethod);

		/// <summary>
		/// Регистрирует в журнале записей сообщение о предупреждении.
		/// </summary>
		/// <param name="message">Содержимое записи.</param>
		public void Warn(string message)
		{
			Warn(message, string.Empty, LogEntryDisplayMethod.None);
		}

		/// <summary>
		/// Регистрирует в журнале записей сообщение о предупреждении.
		/// </summary>
		/// <param name="message">Содержимое записи.</param>
		/// <param name="description">Описание записи.</param>
		public void Warn(string message, string description)
		{
			Warn(message, description, LogEntryDisplayMethod.None);
		}

		/// <summary>
		/// Регистрирует в журнале записей сообщение о предупреждении.
		/// </summary>
		/// <param name="message">Содержимое записи.</param>
		/// <param name="description">Описание записи.</param>
		/// <param name="displayMethod">Метод отображения записи.</param>
		public abstract void Warn(string message, string description, LogEntryDisplayMethod displayMethod);

		/// <summary>
		/// Происходит при добавлении записи в журнал.
		/// </summary>
		public event System.EventHandler<LogEntryAddedEventArgs> EntryAdded;

		/// <summary>
		/// Возвращает коллекцию последних записей в журнале.
		/// </summary>
		public List<LogEntry> Entries { get; }

		/// <summary>
		/// Возвращает имя журнала записей.
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// Инициирует событие <see cref="EntryAdded"/>.
		/// </summary>
		/// <param name="level">Уровень важности записи.</param>
		/// <param name="message">Содержимое записи.</param>
		/// <param name="description">Описание записи.</param>
		/// <param name="displayMethod">Метод отображения записи.</param>
		protected void RaiseEntryAdded(LogEntryLevel level,
			string message, string description, LogEntryDisplayMethod displayMethod)
		{
			// Every entry carries this logger's Name, so a handler shared by several loggers can
			// tell their entries apart.
			var entry = new LogEntry(
				Name, level, message, description, displayMethod);

			// The entry is stored before the event fires, so handlers already find it in Entries.
			AddEntry(entry);

			// Raised outside the lock, on the thread that logged the message.
			EntryAdded?.Invoke(this, new LogEntryAddedEventArgs(entry));
		}

		/// <summary>
		/// Добавляет запись в журнал.
		/// </summary>
		/// <param name="entry">Добавляемая запись.</param>
		protected virtual void AddEntry(LogEntry entry)
		{
			// Locks on the list itself. Any other code that reads or changes Entries has to take
			// the same lock to stay consistent with this.
			lock (Entries)
			{
				// Newest first: index 0 holds the latest entry added.
				Entries.Insert(0, entry);

				// Caps the list at 100. The 101st insert makes Count 101 and drops index 100, the
				// oldest. Removing one is enough because each call adds exactly one.
				if (Entries.Count > 100)
				{
					Entries.RemoveAt(100);
				}
			}
		}
	}
}
