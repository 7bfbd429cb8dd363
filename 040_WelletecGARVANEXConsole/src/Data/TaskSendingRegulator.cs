/*
 * Serialises task sending: one sender holds the right at a time, and later callers queue in
 * arrival order. SendingAllow grants the right at once with an already-set handle, or enqueues a
 * Waiting and returns an unset handle for the caller to wait on. Next hands the right to the head
 * of the queue by setting its handle, or marks the regulator free when the queue is empty. Free
 * and the holder's timer callback OnTimer both lead to Next. All shared state is static and
 * changed under one lock.
 */
using Welletec.GARVANEX.Common;
using Microsoft.Extensions.Logging;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Welletec.GARVANEX.Console.Data
{
    public class Waiting:IDisposable
    {
        public int WaitIndex;
        public string Username;
        public int TaskId;
        public SimpleTimer WaitTimer;
        public ManualResetEvent waitHandle;
        public Waiting(int waitIndex, string username, int taskId=0)
        {
            WaitIndex = waitIndex;
            Username = username;
            TaskId = taskId;
            waitHandle = new ManualResetEvent(false);
        }
        /// <summary>
        /// Stops the timer and disposes the handle only when a timer was assigned and is not yet
        /// disposed; any exception from these calls is swallowed.
        /// </summary>
        public void Dispose()
        {
            if (WaitTimer != null)
            {
                if (!WaitTimer.IsDisposed())
                {
                    try
                    {
                        WaitTimer?.Stop("");
                        waitHandle?.Dispose();
                    }
                    catch { }
                }
            }
        }

    }
    public static class TaskSendingRegulator
    {
        public static int waitIndex = 0;
        public static Waiting CurrentWaiting;
        public static object locker = new object();
        public static bool Comatoze = false; //Состояние готовности/занятости: если false - то свободен и можно отправлять

        private static readonly Queue<Waiting> waitQueue = new Queue<Waiting>();

        /// <summary>
        /// waitIndex is incremented inside the lock, so each Waiting gets a distinct, increasing
        /// index.
        /// </summary>
        public static ManualResetEvent SendingAllow(string username, int taskId = 0)
        {
            lock (locker)
            {
                if (Comatoze)
                {
                    var waiting = new Waiting(waitIndex++, username, taskId);
                    waitQueue.Enqueue(waiting);
                    return waiting.waitHandle;
                } else
                {
                    CurrentWaiting = new Waiting(waitIndex++, username, taskId);
                    // OnTimer is given to the timer as its callback; when it runs, Next passes the
                    // right on even if this holder never called Free.
                    CurrentWaiting.WaitTimer = new SimpleTimer(username, 30, OnTimer);
                    CurrentWaiting.waitHandle.Set();
                    Comatoze = true;
                    return CurrentWaiting.waitHandle;
                }
            }
        }
        public static void Next()
        {
            lock (locker)
            {
                if (waitQueue.Any())
                {
                    var waiting = waitQueue.Dequeue();
                    waiting.WaitTimer = new SimpleTimer(waiting.Username, 30, OnTimer);
                    Comatoze = true;
                    CurrentWaiting = waiting;
                    CurrentWaiting.waitHandle.Set();
                }
                else
                {
                    // An empty queue clears the busy flag, so the next SendingAllow is granted at
                    // once.
                    Comatoze = false;
                    CurrentWaiting = null;
                }
            }
        }
        /// <summary>
        /// The timer is stopped only for the current holder's handle. Next runs for the current
        /// holder's handle or for null; any other handle is ignored while there is a holder.
        /// </summary>
        public static void Free(ManualResetEvent waitHandle)
        {
            lock (locker)
            {
                if (CurrentWaiting != null)
                {
                    if ((waitHandle != null) && (CurrentWaiting.waitHandle.Equals(waitHandle)))
                    {
                        CurrentWaiting.WaitTimer?.Stop("");
                    }
                    else if (waitHandle != null)
                    {
                        return;
                    }
                }
                // Reached when there is no holder, when the handle matches, or when the handle is
                // null; a null handle advances the queue without stopping the current timer. C#
                // locks are reentrant, so the nested lock in Next does not block here.
                Next();
            }
        }
        public static void OnTimer()
        {
            Next();
        }
    }
}
