using Welletec.Polynom.Api.Events;
using System.Collections.Generic;

namespace Welletec.Polynom.Api.Clients
{
    /// <summary>
    /// Thread-safe FIFO of event batches taken from individual responses.
    /// </summary>
    internal class ApiEventsQueue
    {
        readonly object _locker = new object();

        // Чтобы между событиями ItemUpdated/ItemRestored/ItemDeleted не влезли какие-либо другие события,
        // все события, полученные в одном ответе клиентского запроса, хранятся в отдельном списке
        private readonly Queue<IList<ApiEvent>> _queue = new Queue<IList<ApiEvent>>();

        /// <summary>
        /// Returns null when the queue is empty, so callers must check before use.
        /// </summary>
        public IList<ApiEvent> DequeueApiEvents()
        {
            lock (_locker)
            {
                return _queue.Count > 0 ? _queue.Dequeue() : null;
            }
        }

        /// <summary>
        /// Null and empty batches are dropped, so a dequeued batch always has at least one event.
        /// </summary>
        public void EnqueueApiEvents(IList<ApiEvent> events)
        {
            lock (_locker)
            {
                if (events != null && events.Count > 0)
                {
                    _queue.Enqueue(events);
                }
            }
        }
    }
}
