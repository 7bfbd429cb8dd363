/*
 * Tracks, for each host, one pending wait for a console callback, each with its own timer. The
 * static constructor hooks monitor notifications, so a host event starts a 120-second wait and an
 * installation-info notice ends it. A wait ends by timeout, by the matching notification or by
 * OnCallback. AddPendingNotify and RemovePendingNotify report changes, with the host id as sender.
 */
using System;
using System.Collections.Concurrent;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Grpc;


namespace Welletec.GARVANEX.Console.Data
{
    public static class WaitingFor
    {

        /// <summary>
        /// Keyed by host id, so a host has at most one pending wait.
        /// </summary>
        static ConcurrentDictionary<int, Pending> Pendings;
        public static event EventHandler AddPendingNotify;
        public static event EventHandler RemovePendingNotify;
        static WaitingFor()
        {
            Pendings=new ConcurrentDictionary<int, Pending>();
            MonitorNotificator.HostEventNotify +=OnHostEvent;
            MonitorNotificator.HostGetInstallationInfoChangeNotify +=OnGetInstallation;
        }
        public static void OnHostEvent(object sender, EventArgs eargs)
        {
            // Only a CONSOLECALLBACK sender whose DataEventArgs carry an int starts a wait; other
            // events are ignored.
            if(sender!=null && sender is CONSOLECALLBACK callback && eargs is ConsoleCommon.DataEventArgs dat 
                && dat.EventData is int HostId)
            {
                CommonData.LogInfo($"Получено уведомление о событии от HostId {HostId}. Ожидаем сообщение о завершении сбора информации об установленном ПО.");
                AddPending(callback.HostId, ConsoleCallbackType.LACKWAREInstallation, 120);
            }
        }
        public static void OnGetInstallation(object sender, EventArgs eargs)
        {
            if (sender != null && sender is CONSOLECALLBACK callback )
            {
                CommonData.LogInfo($"Получено уведомление о завершении сбора информации об установленном ПО от HostId {callback.HostId}.");
                if(IsPending(callback.HostId))
                {
                    Remove(callback.HostId);
                }                    
            }
        }
        /// <summary>
        /// A host that is already waiting keeps its original wait and timer, and the new request is
        /// dropped. The notify event fires only when the add actually succeeds, and exceptions are
        /// swallowed.
        /// </summary>
        public static void AddPending(int HostId, ConsoleCallbackType whatWait, uint waitSecond)
        {
            try
            {
                if (!Pendings.ContainsKey(HostId))
                {
                    if (Pendings.TryAdd(HostId, new Pending(HostId, whatWait, waitSecond)))
                        AddPendingNotify?.Invoke(HostId, EventArgs.Empty);
                }
            }
            catch { }
        }
        public static bool IsPending(int HostId)
        {
            return Pendings.ContainsKey(HostId);
        }
        public static void Timeout(int HostId)
        {
            Remove(HostId);
        }
        public static void Waited(int HostId)
        {
            Remove(HostId);
        }
        /// <summary>
        /// Stops the timer before removing the entry, and raises RemovePendingNotify only when this
        /// call did the removal.
        /// </summary>
        public static void Remove(int HostId)
        {
            if (Pendings.TryGetValue(HostId, out Pending job))
            {
                if (job != null)
                {
                    job.Stop();
                    if (Pendings.TryRemove(HostId, out Pending rem))
                        RemovePendingNotify?.Invoke(HostId, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Ends the wait only when the callback type matches what was awaited, and, unlike Remove,
        /// raises no notify event.
        /// </summary>
        public static void OnCallback(int HostId, ConsoleCallbackType callback)
        {
            if (Pendings.TryGetValue(HostId, out Pending job))
            {
                if (job != null && job.WaitResponse == callback)
                {
                    job.Stop();
                    Pendings.TryRemove(HostId, out Pending rem);
                }
            }
        }
    }
    public class Pending : IDisposable
    {
        private readonly SimpleTimer timer = new SimpleTimer(nameof(Pending));
        public ConsoleCallbackType WaitResponse { get; set; }
        public DateTime Start { get; set; }
        private int HostId;
        /// <summary>
        /// waitSecond is converted to milliseconds in uint arithmetic, so 120 gives 120000.
        /// </summary>
        public Pending(int HostId, ConsoleCallbackType whatWait, uint waitSecond)
        {
            WaitResponse=whatWait;
            Start=DateTime.Now;
            this.HostId = HostId;
            timer.SetTimer((waitSecond * 1000), OnTimeout, false, 0);
        }
        public void Stop()
        {
            timer.Stop("");
        }
        public void Dispose()
        {
            timer.Stop("");
        }
        /// <summary>
        /// Goes through WaitingFor.Timeout so that the entry is removed and RemovePendingNotify
        /// fires; Remove then calls Stop again on this timer.
        /// </summary>
        private void OnTimeout()
        {
            Stop();
            WaitingFor.Timeout(HostId);
        }
    }
}
