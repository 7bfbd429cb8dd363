/*
 * Collects events for delivery to the client and hands them out as whole batches, skipping any
 * event already pending. Every member takes the same lock, so producers and a consumer may run on
 * different threads. The list keeps arrival order, and the hash set only tracks what is pending.
 */
using Welletec.Polynom.Api.Events;

namespace Welletec.Polynom.Api.Service.Internal
{
    /// <summary>
    /// Очередь для доставки событий на клиент
    /// </summary>
    internal class ApiEventsQueue
    {
        public int Count
        {
            get
            {
                lock (_locker)
                {
                    return _apiEvents.Count;
                }
            }
        }

        public override string ToString()
        {
            return $"Count={Count}";
        }

        public IReadOnlyList<ApiEvent>? DequeueEvents()
        {
            lock (_locker)
            {
                if (_apiEvents.Count == 0)
                {
                    return null;
                }

                // The whole list is handed out and replaced rather than copied, so the caller owns
                // it. Clearing the set lets an event that was already delivered be queued again.
                var returnAndClearEvents = _apiEvents;
                _apiEvents = new List<ApiEvent>();
                _uniqueApiEvents.Clear();
                return returnAndClearEvents;
            }
        }

        public void EnqueueEvent(ApiEvent apiEvent)
        {
            lock (_locker)
            {
                if (_uniqueApiEvents.Add(apiEvent))
                {
                    _apiEvents.Add(apiEvent);
                }
            }
        }

        public void Clear()
        {
            lock (_locker)
            {
                _apiEvents.Clear();
                _uniqueApiEvents.Clear();
            }
        }

        private readonly object _locker = new object();
        private List<ApiEvent> _apiEvents = new List<ApiEvent>();
        private readonly HashSet<ApiEvent> _uniqueApiEvents = new HashSet<ApiEvent>();
    }
}
