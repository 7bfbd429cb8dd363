using System;
using NLog;

namespace Welletec
{
	/// <summary>
	/// Представляет класс, позволяющий регистрировать сообщения в журнале NLog по их обработке.
	/// </summary>
	public class NLogLogger : LoggerBase
	{
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="NLogLogger"/> с указанными параметрами.
		/// </summary>
		/// <param name="name">Имя журнала записей.</param>
		public NLogLogger(string name) : base(name)
		{
			// Name is never null here, because the base constructor has already replaced null with
			// an empty string.
			_Logger = LogManager.GetLogger(Name);
		}

		/// <summary>
		/// Регистрирует в журнале записей отладочное сообщение.
		/// </summary>
		/// <param name="message">Содержимое записи.</param>
		/// <param name="description">Описание записи.</param>
		/// <param name="displayMethod">Метод отображения записи.</param>
		public override void Debug(string message,
			string description, LogEntryDisplayMethod displayMethod)
		{
			// For NLog the description is joined onto the message after a line break and one
			// space: "Failed" and "details" become "Failed", newline, " details". An empty or null
			// description adds nothing.
			var msg = message;
			if (!string.IsNullOrEmpty(description))
			{
				msg += Environment.NewLine + " " + description;
			}

			// Written to NLog first, then recorded in Entries and raised. If the NLog call throws,
			// no entry is recorded.
			_Logger.Debug(msg);

			// The entry keeps message and description separate, unlike the joined NLog text.
			RaiseEntryAdded(Welletec.LogEntryLevel.Debug, message, description, displayMethod);
		}

		/// <summary>
		/// Регистрирует в журнале записей сообщение об ошибке.
		/// </summary>
		/// <param name="message">Содержимое записи.</param>
		/// <param name="description">Описание записи.</param>
		/// <param name="displayMethod">Метод отображения записи.</param>
		public override void Error(string message,
			string description, LogEntryDisplayMethod displayMethod)
		{
			var msg = message;
			if (!string.IsNullOrEmpty(description))
			{
				msg += Environment.NewLine + " " + description;
			}

			_Logger.Error(msg);

			RaiseEntryAdded(Welletec.LogEntryLevel.Error, message, description, displayMethod);
		}

		/// <summary>
		/// Регистрирует в журнале записей сообщение о критической ошибке.
		/// </summary>
		/// <param name="message">Содержимое записи.</param>
		/// <param name="description">Описание записи.</param>
		/// <param name="displayMethod">Метод отображения записи.</param>
		public override void Fatal(string message,
			string description, LogEntryDisplayMethod displayMethod)
		{
			var msg = message;
			if (!string.IsNullOrEmpty(description))
			{
				msg += Environment.NewLine + " " + description;
			}

			_Logger.Fatal(msg);

			RaiseEntryAdded(Welletec.LogEntryLevel.Fatal, message, description, displayMethod);
		}

		/// <summary>
		/// Регистрирует в журнале записей информационное сообщение.
		/// </summary>
		/// <param name="message">Содержимое записи.</param>
		/// <param name="description">Описание записи.</param>
		/// <param name="displayMethod">Метод отображения записи.</param>
		public override void Info(string message,
			string description, LogEntryDisplayMethod displayMethod)
		{
			var msg = message;
			if (!string.IsNullOrEmpty(description))
			{
				msg += Environment.NewLine + " " + description;
			}

			_Logger.Info(msg);

			// NLog Info maps to LogEntryLevel.Information, and Warn below maps to Warning.
			RaiseEntryAdded(Welletec.LogEntryLevel.Information, message, description, displayMethod);
		}

		/// <summary>
		/// Регистрирует в журнале записей сообщение о трассировке.
		/// </summary>
		/// <param name="message">Содержимое записи.</param>
		/// <param name="description">Описание записи.</param>
		/// <param name="displayMethod">Метод отображения записи.</param>
		public override void Trace(string message,
			string description, LogEntryDisplayMethod displayMethod)
		{
			var msg = message;
			if (!string.IsNullOrEmpty(description))
			{
				msg += Environment.NewLine + " " + description;
			}

			_Logger.Trace(msg);

			RaiseEntryAdded(Welletec.LogEntryLevel.Trace, message, description, displayMethod);
		}

		/// <summary>
		/// Регистрирует в журнале записей сообщение о предупреждении.
		/// </summary>
		/// <param name="message">Содержимое записи.</param>
		/// <param name="description">Описание записи.</param>
		/// <param name="displayMethod">Метод отображения записи.</param>
		public override void Warn(string message,
			string description, LogEntryDisplayMethod displayMethod)
		{
			var msg = message;
			if (!string.IsNullOrEmpty(description))
			{
				msg += Environment.NewLine + " " + description;
			}

			_Logger.Warn(msg);

			RaiseEntryAdded(Welletec.LogEntryLevel.Warning, message, description, displayMethod);
		}

		private readonly NLog.Logger _Logger;
	}
}
