/*
 * Empty signal class with only a parameterless constructor; it carries no data, so its type alone
 * is the message.
 */
using Akka.Actor;
using Akka.Actor.Internal;
using Welletec.GARVANEX.Updater._4._8.Actors.ActorMessages;
using Welletec.GARVANEX.Updater._4._8.Static;
using Welletec.GARVANEX.Common;
using NLog;
using System.ServiceProcess;
using System.Text.Json;
using Topshelf.Logging;

namespace Welletec.GARVANEX.Updater._4._8.Actors
{
	// сообщение о том что агент остановлен
	public class AgentIsStoped 
	{
		public AgentIsStoped() { }

	}
}
