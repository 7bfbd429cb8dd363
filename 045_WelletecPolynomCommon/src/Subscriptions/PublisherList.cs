using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Common.Subscriptions
{
    /// <summary>
    /// Collection of event publishers to subscribe. Has no ability to wait for emitted events (events wont be saved).
    /// </summary>
    internal class PublisherList: IReadOnlyCollection<IPublisher>
    {
        /// <summary>
        /// Stored publisher infos. Also used as the lock-object for all operations on the list.
        /// </summary>
        private readonly HashSet<PublisherInfo> _publisherInfos = new HashSet<PublisherInfo>();

        /// <summary>
        /// Returns a copy taken under the lock, so callers can iterate while other threads add or
        /// remove entries.
        /// </summary>
        public IReadOnlyList<PublisherInfo> GetPublisherInfos()
        {
            lock (_publisherInfos)
            {
                return _publisherInfos.ToList();
            }
        }

        public void Add(PublisherInfo publisherInfo)
        {
            lock (_publisherInfos)
            {
                // An entry equal to one already stored (same publisher reference and equal info)
                // is ignored.
                _publisherInfos.Add(publisherInfo);
            }
        }

        public bool Remove(PublisherInfo publisherInfo)
        {
            lock (_publisherInfos)
            {
                return _publisherInfos.Remove(publisherInfo);
            }
        }


        /// <summary>
        /// Gets number of id's in the list.
        /// </summary>
        public int Count
        {
            get
            {
                lock (_publisherInfos)
                {
                    // The value may be out of date as soon as the lock is released.
                    return _publisherInfos.Count;
                }
            }
        }


        /// <summary>
        /// Gets whether the given subscription is presented in the list.
        /// </summary>
        /// <param name="subscription">The subscription to check.</param>
        /// <returns>True when the subscription is in the list, otherwise - false.</returns>
        public bool Contains(PublisherInfo subscription)
        {
            lock (_publisherInfos)
            {
                return _publisherInfos.Contains(subscription);
            }
        }

        public IEnumerator<IPublisher> GetEnumerator()
        {
            // Enumerates a snapshot, so later additions or removals are not seen and cannot
            // invalidate the enumerator.
            return GetPublisherInfos().Select(t => t.Publisher).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Clears all the stored id's.
        /// </summary>
        public void Clear()
        {
            lock (_publisherInfos)
            {
                _publisherInfos.Clear();
            }
        }
    }
}
