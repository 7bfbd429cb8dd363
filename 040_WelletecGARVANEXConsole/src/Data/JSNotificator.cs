/*
 * Bridges browser JavaScript into .NET through Blazor JSInterop. Each [JSInvokable] method raises
 * a matching static event, so .NET subscribers learn of user activity, Shift and arrow keys, app
 * or page reloads, focus and page unload. The event's sender carries the main value (username,
 * flag, page name or message). DataEventArgs carries INTERNAL_EVENT.JS_NOTIFY, a tag or id, and
 * the username.
 */
using Welletec.GARVANEX.Console.ConsoleCommon;
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Console.Data
{
    public static class JSNotificator
	{
        /// <summary>
        /// Static events hold their subscribers until they are removed, so components that
        /// subscribe must unsubscribe when disposed.
        /// </summary>
        static public event EventHandler UserLiveNotify;
        static public event EventHandler ShiftNotify;
        static public event EventHandler ArrowKeyDownNotify;
        static public event EventHandler ReloadAppNotify;
        static public event EventHandler ReloadPageNotify;
        static public event EventHandler FocusPageNotify;        
        static public event EventHandler BeforeUnloadNotify;

        static public void Init() { }

        [JSInvokable]
        public static async Task jsUserLive(string username)
        {
            // Unlike the other methods, this one passes the username as sender with
            // EventArgs.Empty rather than DataEventArgs.
            UserLiveNotify?.Invoke(username, EventArgs.Empty);
        }

        [JSInvokable]
        public static async Task jsShiftDown(bool down, string username)
        {
            ShiftNotify?.Invoke(down, new DataEventArgs(INTERNAL_EVENT.JS_NOTIFY, "shift", username));
        }

        [JSInvokable]
        public static async Task jsArrowKeyDown(string id, string pageName, string username)
        {
            ArrowKeyDownNotify?.Invoke(pageName, new DataEventArgs(INTERNAL_EVENT.JS_NOTIFY, id, username));
        }
        [JSInvokable]
        public static void jsReloadApp(string message, string username)
        {
            ReloadAppNotify?.Invoke(message, new DataEventArgs(INTERNAL_EVENT.JS_NOTIFY, "app", username));
        }

        [JSInvokable]
        public static void jsReloadPage(bool onNavigation, string username, string message = "")
        {
            ReloadPageNotify?.Invoke(onNavigation, new DataEventArgs(INTERNAL_EVENT.JS_NOTIFY, message, username));
        }

        [JSInvokable]
        public static void jsBeforeUnloadPage(bool onNavigation, string username)
        {
            BeforeUnloadNotify?.Invoke(onNavigation, new DataEventArgs(INTERNAL_EVENT.JS_NOTIFY, null, username));
        }

        [JSInvokable]
        public static void jsFocusPage(string pageName, string username)
        {
            FocusPageNotify?.Invoke(pageName, new DataEventArgs(INTERNAL_EVENT.JS_NOTIFY, null, username));
        }

    }
}
