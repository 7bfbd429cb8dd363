/*
 * Event hubs that wrap notifications in DataEventArgs and raise them to subscribers. Notificator
 * carries general internal events and turns Shift key events into JSNotificator.jsShiftDown.
 * AgentlyNotificator is a static hub for agent messages and downloads. AgentNotificator is an
 * instance class, so a DownloadActor reports only to the subscribers of the notificator it was
 * given.
 */
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Grpc;
using Microsoft.AspNetCore.Components.Web;
using System;

namespace Welletec.GARVANEX.Console.Data
{
    public static class Notificator
	{
        static public event EventHandler SomeNotify;

        static public void Notify(INTERNAL_EVENT notifyEevent, object data, string msg, string username = "")
        {
            SomeNotify?.Invoke(data, new DataEventArgs(notifyEevent, msg, username));
        }

        /// <summary>
        /// Declared async void, so callers such as key handlers do not wait for it. Only the key
        /// "Shift" is forwarded, with down telling press from release.
        /// </summary>
        static public async void CheckupShiftDown(KeyboardEventArgs args, bool down, string username)
        {
            if (args.Key == "Shift")
            {
                await JSNotificator.jsShiftDown(down, username);
            }
        }


    }

    public static class AgentlyNotificator
    {
        static public event EventHandler SomeNotify;

        static public void DownloadNotify(INTERNAL_EVENT downloadEvent, DOWNLOAD d, string msg, string username = "")
        {
            SomeNotify?.Invoke(d, new DataEventArgs(downloadEvent, msg, username));
        }

        static public void Notify(AGENT_MESSAGE msg)
        {
            Welletec.GARVANEX.Common.CommonData.ConsoleInfo($"Получен AGENT_MESSAGE AgentId {msg.AgentId} {msg.MessageType} {msg.Message}");
            // The whole AGENT_MESSAGE is both the sender and the DataEventArgs payload, and
            // "AGENT" stands in for the username.
            SomeNotify?.Invoke(msg, new DataEventArgs(INTERNAL_EVENT.NOTHING, msg, "AGENT"));
        }
    }

    public class AgentNotificator
    {
        /// <summary>
        /// Instance event, so only subscribers of this particular AgentNotificator object receive
        /// its download outcomes.
        /// </summary>
        public event EventHandler SomeNotify;
        public AgentNotificator()
        {
        }

        public void DownloadNotify(INTERNAL_EVENT downloadEvent, DOWNLOAD d, string msg)
        {
            SomeNotify?.Invoke(d, new DataEventArgs(downloadEvent, msg, "AGENT"));
        }
    }

}
