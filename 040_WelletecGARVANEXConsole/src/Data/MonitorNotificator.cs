/*
 * Static hub that turns messages received from the monitoring service into .NET events that UI and
 * data code subscribe to. Each Notify overload logs the message and raises an event whose sender
 * is the message and whose DataEventArgs carry an internal event code, a payload and a source
 * label. Console callbacks always go first to the general SomeNotify event and are then routed by
 * callback type to a narrower event that carries only the host or secondary id. Since the events
 * are static, handlers stay attached until removed and run synchronously on the thread that called
 * Notify.
 */
using Microsoft.Extensions.Logging;
using System;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Grpc;

namespace Welletec.GARVANEX.Console.Data
{
    public static class MonitorNotificator
    {
        /// <summary>
        /// Catch-all event: it receives command responses, every console callback and plain text
        /// messages, so handlers must check the sender type and must not assume DataEventArgs.
        /// </summary>
        public static event EventHandler SomeNotify;

        public static event EventHandler HostStateChangeNotify;
        public static event EventHandler HostAgentIdChangeNotify;
        public static event EventHandler HostEventNotify;
        public static event EventHandler HostGetSysInfoChangeNotify;
        public static event EventHandler HostGetNetInfoChangeNotify;
        public static event EventHandler HostGetVideoInfoChangeNotify;
        public static event EventHandler HostGetInstallationInfoChangeNotify;
        public static event EventHandler CommandCallbackNotify;
        public static event EventHandler MonitorConfigureNotify;
        
        public static event EventHandler TestResponseNotify;
        public static event EventHandler CommonMessageNotify;

        public static void Notify(COMMANDRESPONSE c)
        {
            CommonData.ConsoleInfo($"Получен COMMANDRESPONSE AgentId {c.AgentId} TaskId {c.TaskId}");
            // The payload is the whole response object, unlike the typed callback events below
            // that carry only an id.
            SomeNotify?.Invoke(c, new DataEventArgs(INTERNAL_EVENT.NOTHING, c, "MONITOR"));
        }

        public static void Notify(TEST_RESPONSE c)
        {
            CommonData.ConsoleInfo($"Получен TEST_RESPONSE AgentId {c.AgentId} TestId {c.TestId}");
            TestResponseNotify?.Invoke(c, new DataEventArgs(INTERNAL_EVENT.NOTHING, c, "AGENT"));
        }

        public static void Notify(COMMON_MESSAGE msg)
        {
            CommonData.ConsoleInfo("Получен COMMON_MESSAGE AgentId " + msg.AgentId + " DESC " + msg.Description);
            CommonMessageNotify?.Invoke(msg, new DataEventArgs(INTERNAL_EVENT.NOTHING, msg, "MONITOR"));
        }

        /// <summary>
        /// Non-callback objects are reduced to the text: the string becomes the sender and the
        /// arguments are empty.
        /// </summary>
        public static void AnotherNotify(object obj, string msg)
        {
            if (obj is CONSOLECALLBACK c)
                MonitorNotificator.Notify(c);
            else
                SomeNotify?.Invoke(msg, EventArgs.Empty);
        }

		public static void Notify(CONSOLECALLBACK c)
		{
			SomeNotify?.Invoke(c, new DataEventArgs(INTERNAL_EVENT.CONSOLECALLBACK, c, "MONITOR"));

			// Older and newer callback types that mean the same change share one case, so
			// subscribers get one event for either.
			switch (c.Type)
			{
				case ConsoleCallbackType.ConsoleCallbackMonitorConfigure:
					// Here the payload is SecondaryId, not HostId.
					MonitorConfigureNotify?.Invoke(c, new DataEventArgs(INTERNAL_EVENT.CONSOLECALLBACK, c.SecondaryId, "MONITOR"));
					break;
				case ConsoleCallbackType.ConsoleCallbackStateChange:
					// State changes raise no typed event; they reach subscribers only through
					// SomeNotify above.
					break;
				case ConsoleCallbackType.HostUpdated:
					CommonData.LogInfo($"Получен HostUpdated host {c.HostId}");
					HostStateChangeNotify?.Invoke(c, new DataEventArgs(INTERNAL_EVENT.CONSOLECALLBACK, c.HostId, "MONITOR"));
					break;
				case ConsoleCallbackType.ConsoleCallbackAgentidChanged:
					CommonData.ConsoleInfo($"Получен ConcoleCallbackAgentidChanged host {c.HostId}");
					HostAgentIdChangeNotify?.Invoke(c, new DataEventArgs(INTERNAL_EVENT.CONSOLECALLBACK, c.HostId, "MONITOR"));
					break;
				case ConsoleCallbackType.ConsoleCallbackEvent:
				case ConsoleCallbackType.EventRegistered:
					CommonData.LogInfo($"Получен ConsoleCallbackEvent host {c.HostId}");
					HostEventNotify?.Invoke(c, new DataEventArgs(INTERNAL_EVENT.CONSOLECALLBACK, c.HostId, "MONITOR"));
					break;
				case ConsoleCallbackType.ConsoleCallbackGetSysinfo:
				case ConsoleCallbackType.SysSettingsUpdated:
					CommonData.LogInfo($"Получен ConsoleCallbackGetSysinfo host {c.HostId}");
					HostGetSysInfoChangeNotify?.Invoke(c, new DataEventArgs(INTERNAL_EVENT.CONSOLECALLBACK, c.HostId, "MONITOR"));
					break;
				case ConsoleCallbackType.ConsoleCallbackGetNetinfo:
				case ConsoleCallbackType.NetSettingsUpdated:
					CommonData.LogInfo($"Получен ConsoleCallbackGetNetinfo host {c.HostId}");
					HostGetNetInfoChangeNotify?.Invoke(c, new DataEventArgs(INTERNAL_EVENT.CONSOLECALLBACK, c.HostId, "MONITOR"));
					break;
				case ConsoleCallbackType.ConsoleCallbackGetVideoinfo:
				case ConsoleCallbackType.VideoSettingsUpdated:
					CommonData.LogInfo($"Получен ConsoleCallbackGetVideoinfo host {c.HostId}");
					HostGetVideoInfoChangeNotify?.Invoke(c, new DataEventArgs(INTERNAL_EVENT.CONSOLECALLBACK, c.HostId, "MONITOR"));
					break;
				case ConsoleCallbackType.ConsoleCallbackGetInstallationinfo:
				case ConsoleCallbackType.InstalledProductsUpdated:
					CommonData.LogInfo($"Получен ConsoleCallbackGetInstallationinfo host {c.HostId}");
					HostGetInstallationInfoChangeNotify?.Invoke(c, new DataEventArgs(INTERNAL_EVENT.CONSOLECALLBACK, c.HostId, "MONITOR"));
					break;
				case ConsoleCallbackType.ConsoleCallbackCommand:
				case ConsoleCallbackType.TaskUpdated:
					CommonData.LogInfo($"Получен ConsoleCallbackCommand host {c.HostId}");
					CommandCallbackNotify?.Invoke(c, new DataEventArgs(INTERNAL_EVENT.CONSOLECALLBACK, c.HostId, "MONITOR"));
					break;
				default:
					// Unknown types are only written to the process console; SomeNotify has
					// already fired for them.
					System.Console.WriteLine($"MonitorNotificator.Notify.Error: Неизвестный тип CONSOLECALLBACK ({c.Type.ToString()})");
					break;
			}
		}
	}
}
