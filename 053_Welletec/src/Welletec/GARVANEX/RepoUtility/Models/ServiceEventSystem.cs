/*
 * Keeps event handlers by name and lets callers await an event with a time limit. AddEventHandler
 * and RemoveEventHandler combine delegates per name under a lock. Activate runs the handlers for
 * the name, then the shared OnActavateEvent delegate. WaitEvent attaches to that delegate only
 * while it waits, and it finishes with the event's args or, if the timer fires first, with OnTimer
 * set.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Timers;

namespace Welletec.GARVANEX.RepoUtility.Models
{
    public class ServiceEventSystem
    {
        private ActavateEventDelegate OnActavateEvent;

        private ILogger<ServiceEventSystem> _logger;
        private ILoggerFactory _loggerFactory;

        public ServiceEventSystem(ILoggerFactory loggerFactory)
        {
            _loggerFactory = loggerFactory;
            _logger = _loggerFactory.CreateLogger<ServiceEventSystem>();
        }

        private Dictionary<string, EventHandler> _events = new Dictionary<string, EventHandler>();

        private object _lockAdd = new object();
        public void AddEventHandler(string eventName, EventHandler handler)
        {
            lock (_lockAdd)
            {
                // A repeated name chains the new handler onto the existing delegate instead of
                // replacing it.
                if (_events.ContainsKey(eventName))
                    _events[eventName] += handler;
                else
                    _events.Add(eventName, handler);
            }
        }

        public void RemoveEventHandler(string eventName, EventHandler handler)
        {
            lock (_lockAdd)
            {
                // Removing the last handler leaves the key mapped to null, so Activate keeps the
                // ?. call.
                if (_events.ContainsKey(eventName))
                    _events[eventName] -= handler;
            }
        }

        public void Activate(string eventName, SESEventArgs args)
        {
            if (_events.ContainsKey(eventName))
            {
                _events[eventName]?.Invoke(this, args);
            }
            OnActavateEvent?.Invoke(eventName, args);
        }


        public async Task<SESEventArgs> WaitEvent(string eventName, int maxSecond = 900)
        {
            var tcs = new TaskCompletionSource<SESEventArgs>();

            // The interval is in milliseconds, so the default of 900 seconds gives 900000 ms; a
            // maxSecond of zero makes the Timer constructor throw.
            var timer = new System.Timers.Timer(maxSecond * 1000); // время в мс
            // TrySetResult lets the first of timer or event win, and later calls are ignored.
            timer.Elapsed += (sender, e) => tcs.TrySetResult(new SESEventArgs() { OnTimer = true });
            timer.Start();

            ActavateEventDelegate handler = (eName, args) =>
            {
                if (eName == eventName)
                    tcs.TrySetResult(args);
            };

            OnActavateEvent += handler;

            try
            {
                return await tcs.Task;
            }
            finally
            {
                // Unsubscribing and disposing in finally stops this waiter from outliving the
                // await.
                OnActavateEvent -= handler;
                timer.Stop();
                timer.Dispose();
            }
        }

        public async Task<SESEventArgs> WaitEvent(int maxSecond = 900)
        {
            var tcs = new TaskCompletionSource<SESEventArgs>();

            var timer = new System.Timers.Timer(maxSecond * 1000); // время в мс
            timer.Elapsed += (sender, e) => tcs.TrySetResult(new SESEventArgs() { OnTimer = true });
            timer.Start();

            ActavateEventDelegate handler = (eName, args) =>
            {
                // Unlike the named overload, any activated event completes this wait.
                tcs.TrySetResult(args);
            };

            OnActavateEvent += handler;

            try
            {
                return await tcs.Task;
            }
            finally
            {
                OnActavateEvent -= handler;
                timer.Stop();
                timer.Dispose();
            }
        }
    }
}
