/*
 * Runs one low-priority background thread that drives the timers of all FireStarter instances.
 * Registrations live in a dictionary keyed by a sequential Id and hold each starter through a
 * WeakReference, so the registry does not keep a starter alive, and entries whose target was
 * collected are pruned on the next pass. Every second the thread counts each starter down and,
 * when its countdown completes, calls OnTimerElapsed in parallel, waiting for all calls before
 * sleeping again. ProcessExit stops the loop.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Common.ManagedRef;

namespace Welletec.Polynom.Common.Starter
{
    internal static class FireStarterProcessor
    {
        /// <summary>
        /// Maps Id to the weak starter reference and its countdown; every access locks this
        /// dictionary, which also guards thread startup and Id allocation.
        /// </summary>
        private static readonly Dictionary<int, Tuple<WeakReference<FireStarter>, FireStarterData>> FireStarterDatas;
        private static Thread _fireThread;
        private static int _fireStarterId;
        private static bool _disposed;

        static FireStarterProcessor()
        {
            FireStarterDatas = new Dictionary<int, Tuple<WeakReference<FireStarter>, FireStarterData>>();
            // Lets the loop end when the process exits; the thread is also a background thread, so
            // it never holds the process open.
            AppDomain.CurrentDomain.ProcessExit += CurrentDomainOnProcessExit;
        }

        private static void CurrentDomainOnProcessExit(object sender, EventArgs e)
        {
            _disposed = true;
            AppDomain.CurrentDomain.ProcessExit -= CurrentDomainOnProcessExit;
        }

        /// <summary>
        /// Зарегистрировать FireStarter
        /// </summary>
        /// <param name="delay">Период срабатывания таймера</param>
        /// <param name="fireStarter">Обработчик</param>
        /// <returns>Id</returns>
        public static int RegisterFireStarter(TimeSpan delay, FireStarter fireStarter)
        {
            // Whole seconds only: TotalSeconds is truncated, so 0.9 s becomes 0 and is rejected,
            // while 1.5 s becomes 1.
            var seconds = (int) delay.TotalSeconds;
            if (seconds < 1)
                throw new ArgumentException("delay");

            lock (FireStarterDatas)
            {
                // The thread starts on the first registration, under the same lock, so it is
                // created only once.
                if (_fireThread == null)
                {
                    _fireThread = new Thread(FireStartProcess)
                    {
                        IsBackground = true,
                        Name = "FireStarterProcessor",
                        Priority = ThreadPriority.Lowest
                    };
                    _fireThread.Start();
                }

                // The counter only increases, so the Id of an unregistered starter is not handed
                // out again.
                var id = _fireStarterId++;
                // A new entry starts its countdown at the full period, so its first fire comes
                // after that many loop passes.
                FireStarterDatas.Add(id, new Tuple<WeakReference<FireStarter>, FireStarterData>
                    (new WeakReference<FireStarter>(fireStarter),
                        new FireStarterData(seconds, seconds)));
                return id;
            }
        }

        public static void UnregisterFireStarter(FireStarter fireStarter)
        {
            lock (FireStarterDatas)
            {
                // Removing an absent Id does nothing, so a repeated unregister has no effect.
                FireStarterDatas.Remove(fireStarter.Id);
            }
        }

        /// <summary>
        /// Процесс предварительного запуска
        /// </summary>
        /// <param name="state"></param>
        private static void FireStartProcess(Object state)
        {
            while (!_disposed)
            {
                // Sleeping before each pass gives one pass per second plus the time the pass
                // itself takes, so periods stretch when handlers are slow.
                Thread.Sleep(TimeSpan.FromSeconds(1));
                // The strong references gathered here keep each live starter from being collected
                // until this pass ends.
                using (ManagedBag<FireStarter> fireStarters = new ManagedBag<FireStarter>())
                {
                    lock (FireStarterDatas)
                    {
                        using (var weakRefsForRemove = new ManagedBag<int>())
                        {
                            foreach (var fireStarterData in FireStarterDatas)
                            {
                                // Entries whose starter was collected without being disposed are
                                // gathered for removal, which waits until the enumeration ends
                                // because a Dictionary cannot be changed while it is enumerated.
                                if (fireStarterData.Value.Item1.TryGetTarget(out var fireStarter))
                                    fireStarters.Add(fireStarter);
                                else
                                    weakRefsForRemove.Add(fireStarterData.Key);
                            }

                            foreach (var id in weakRefsForRemove)
                                FireStarterDatas.Remove(id);
                        }
                    }


                    using (var waitCallbacks = new ManagedBag<WaitCallback>(fireStarters.Count))
                    {
                        foreach (var fireStarter in fireStarters)
                        {
                            bool needFire;
                            // The lock is taken again per starter, so registration and Dispose can
                            // run between the snapshot and this step; a starter unregistered
                            // meanwhile is skipped by TryGetValue.
                            lock (FireStarterDatas)
                            {
                                if (!FireStarterDatas.TryGetValue(fireStarter.Id, out var data)) continue;
                                var refData = data.Item2;
                                // For a 3-second period, (3,3) becomes (2,3), then (1,3); on the
                                // third pass Count is 1, so it fires and restarts at (3,3). A
                                // 1-second period fires on every pass.
                                if (refData.Count == 1)
                                {
                                    // FireStarterData is immutable, so the entry is replaced with
                                    // a new tuple instead of being updated in place.
                                    FireStarterDatas[fireStarter.Id] = new Tuple<WeakReference<FireStarter>, FireStarterData>
                                        (data.Item1, new FireStarterData(refData.MaxCount, refData.MaxCount));
                                    needFire = true;
                                }
                                else
                                {

                                    FireStarterDatas[fireStarter.Id] = new Tuple<WeakReference<FireStarter>, FireStarterData>
                                        (data.Item1, new FireStarterData(refData.Count - 1, refData.MaxCount));
                                    needFire = false;
                                }
                            }

                            // Callbacks are only gathered here and run after the loop, outside the
                            // dictionary lock, so a slow handler does not block registration.
                            if (needFire)
                                waitCallbacks.Add(fireStarter.OnTimerElapsed);
                        }

                        // Parallel.ForEach returns only after every callback finishes, so the next
                        // sleep waits for the slowest handler; exceptions are swallowed per
                        // callback to keep the thread alive.
                        Parallel.ForEach(waitCallbacks, waitCallback =>
                        {
                            try
                            {
                                waitCallback(null);
                            }
                            catch (Exception)
                            {

                            }
                        });
                    }
                }
            }
        }


        /// <summary>
        /// Count is the passes left before the next fire; MaxCount is the period in seconds that
        /// Count restarts from.
        /// </summary>
        private struct FireStarterData
        {
            public readonly int Count;
            public readonly int MaxCount;

            public FireStarterData(int count, int maxCount)
            {
                Count = count;
                MaxCount = maxCount;
            }
        }
    }
}
