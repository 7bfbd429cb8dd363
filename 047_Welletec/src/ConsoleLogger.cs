using System;

namespace Welletec
{
    /// <summary>
    /// Логгер записи в консоль.
    /// </summary>
    public class ConsoleLogger : LoggerBase
    {
        /// <summary>
        /// Инициализация нового экземпляра класса.
        /// </summary>
        /// <param name="name">Наименование логгера.</param>
        public ConsoleLogger(String name)
            : base(name)
        {
        }

        /// <summary>
        /// Запись сообщение в консоль об отладочном событии.
        /// </summary>
        /// <param name="message">Отображаемое сообщение.</param>
        /// <param name="description">Подробности о записи.</param>
        /// <param name="displayMethod">Перечисление отображаемых методик.</param>
        public override void Debug(String message, String description, LogEntryDisplayMethod displayMethod)
        {
            // Each level writes a line with its tag and the logger name; a description, if given,
            // goes on a second, indented line.
            var info = String.Format("DEBUG ({0}): {1}", Name, message);
            if (!String.IsNullOrEmpty(description))
                info += (Environment.NewLine + "       " + description);
            Console.WriteLine(info);

            // The entry event is raised after the console write, so subscribers see the entry even
            // though it has already been printed.
            RaiseEntryAdded(LogEntryLevel.Debug, message, description, displayMethod);
        }

        /// <summary>
        /// Запись сообщение в консоль об ошибке.
        /// </summary>
        /// <param name="message">Отображаемое сообщение.</param>
        /// <param name="description">Подробности о записи.</param>
        /// <param name="displayMethod">Перечисление отображаемых методик.</param>
        public override void Error(String message, String description, LogEntryDisplayMethod displayMethod)
        {
            var info = String.Format("Error ({0}): {1}", Name, message);
            if (!String.IsNullOrEmpty(description))
                info += (Environment.NewLine + "       " + description);
            Console.WriteLine(info);

            // The Error level tag is mixed case, unlike the other levels, which use upper case.
            RaiseEntryAdded(LogEntryLevel.Error, message, description, displayMethod);
        }

        /// <summary>
        /// Запись сообщение в консоль о фатальной ошибке, влекущий за собой останов работы системы.
        /// </summary>
        /// <param name="message">Отображаемое сообщение.</param>
        /// <param name="description">Подробности о записи.</param>
        /// <param name="displayMethod">Перечисление отображаемых методик.</param>
        public override void Fatal(String message, String description, LogEntryDisplayMethod displayMethod)
        {
            var info = String.Format("FATAL ({0}): {1}", Name, message);
            if (!String.IsNullOrEmpty(description))
                info += (Environment.NewLine + "       " + description);
            Console.WriteLine(info);

            // The Fatal level only writes and raises the event; it does not stop the process.
            RaiseEntryAdded(LogEntryLevel.Fatal, message, description, displayMethod);
        }

        /// <summary>
        /// Запись сообщение в консоль об информационном событии.
        /// </summary>
        /// <param name="message">Отображаемое сообщение.</param>
        /// <param name="description">Подробности о записи.</param>
        /// <param name="displayMethod">Перечисление отображаемых методик.</param>
        public override void Info(String message, String description, LogEntryDisplayMethod displayMethod)
        {
            var info = String.Format("INFO ({0}): {1}", Name, message);
            if (!String.IsNullOrEmpty(description))
                info += (Environment.NewLine + "       " + description);
            Console.WriteLine(info);

            // The Info level maps to LogEntryLevel.Information.
            RaiseEntryAdded(LogEntryLevel.Information, message, description, displayMethod);
        }

        /// <summary>
        /// Запись сообщение в консоль о трассировочном событии.
        /// </summary>
        /// <param name="message">Отображаемое сообщение.</param>
        /// <param name="description">Подробности о записи.</param>
        /// <param name="displayMethod">Перечисление отображаемых методик.</param>
        public override void Trace(String message, String description, LogEntryDisplayMethod displayMethod)
        {
            var info = String.Format("TRACE ({0}): {1}", Name, message);
            if (!String.IsNullOrEmpty(description))
                info += (Environment.NewLine + "       " + description);
            Console.WriteLine(info);

            // The description indent lines it up under the message that follows the tag.
            RaiseEntryAdded(LogEntryLevel.Trace, message, description, displayMethod);
        }

        /// <summary>
        /// Запись сообщение в консоль о событии повышенной важности.
        /// </summary>
        /// <param name="message">Отображаемое сообщение.</param>
        /// <param name="description">Подробности о записи.</param>
        /// <param name="displayMethod">Перечисление отображаемых методик.</param>
        public override void Warn(String message, String description, LogEntryDisplayMethod displayMethod)
        {
            var info = String.Format("WARNING ({0}): {1}", Name, message);
            if (!String.IsNullOrEmpty(description))
                info += (Environment.NewLine + "       " + description);
            Console.WriteLine(info);

            // The Warn level prints WARNING and maps to LogEntryLevel.Warning.
            RaiseEntryAdded(LogEntryLevel.Warning, message, description, displayMethod);
        }
    }
}
