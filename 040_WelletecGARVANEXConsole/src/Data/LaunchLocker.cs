/*
 * A launch lock: Lock succeeds only while the lock is free, then sets Locked and raises LockNotify
 * with a LAUNCH_LOCKED event that carries the message and username.
 */
#pragma warning disable CS0067 //EventHandler не используется

using Welletec.GARVANEX.Console.ConsoleCommon;
using System;

namespace Welletec.GARVANEX.Console.Data
{
    public class LaunchLocker
    {
        public event EventHandler FreeNotify;
        public event EventHandler LockNotify;
        public string Initiator { get; set; } = "";
        public bool Locked { get; private set; } = false;
        public string Message { get; set; } = "";
        /// <summary>
        /// Returns false and raises nothing if the lock is already held. Locked has a private
        /// setter, and only this method writes it.
        /// </summary>
        public bool Lock(object sender, string username, string message)
        {
            if (Locked == false)
            {
                Locked = true;
                LockNotify?.Invoke(sender, new ConsoleCommon.DataEventArgs(ConsoleCommon.INTERNAL_EVENT.LAUNCH_LOCKED, message, username));
                return true;
            }
            else
                return false;
        }
    }
}
