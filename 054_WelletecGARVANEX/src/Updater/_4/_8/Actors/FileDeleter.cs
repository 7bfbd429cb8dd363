/*
 * Actor with no Receive handlers: the constructor only stores the log factory and gets a class
 * logger, so any message it gets is unhandled.
 */
using Akka.Actor;
using Akka.Actor.Internal;
using NLog;
using Welletec.GARVANEX.Updater._4._8.Actors.ActorMessages;

namespace Welletec.GARVANEX.Updater._4._8.Actors
{
	/// <summary>
	/// Класс, удаление файла
	/// </summary>
	public class FileDeleter : ReceiveActor
    {
		NLog.LogFactory _logFactory;
		NLog.ILogger _logger;

		public FileDeleter(NLog.LogFactory logFactory)
        {
			_logFactory = logFactory;
			_logger = LogManager.GetCurrentClassLogger();
		}
    }
}
