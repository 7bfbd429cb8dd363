/*
 * Keeps entries keyed by an integer, each holding a message, an access flag and an expiry time.
 * Every call locks the dictionary itself, so calls from several threads never interleave. SetData
 * replaces any existing entry for the same key. Expired entries are not purged in the background:
 * they stay until TryGetData meets them or RemoveData is called.
 */
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Api.Clients
{
    public class DeltaCache
    {
        /// <summary>
        /// Ready-made lifetimes for SetData: three minutes and three days.
        /// </summary>
        public static readonly TimeSpan DefaultShortTimeSpan = TimeSpan.FromMinutes(3);
        public static readonly TimeSpan DefaultLongTimeSpan = TimeSpan.FromDays(3);

        private readonly Dictionary<int, DeltaData> _deltas = new Dictionary<int, DeltaData>();

        public void SetData(int delta, string message, bool access, TimeSpan timeSpan)
        {
            lock (_deltas)
            {
                _deltas[delta] = new DeltaData(timeSpan, message, access);
            }
        }

        public bool TryGetData(int delta, out DeltaData deltaData)
        {
            lock (_deltas)
            {
                if (!_deltas.TryGetValue(delta, out deltaData))
                {
                    return false;
                }
                // Expiry is compared with DateTime.UtcNow, so ExpiredTime is read as UTC. An
                // expired entry is deleted here and reported as absent, and the out value is left
                // holding the stale data.
                if (deltaData.ExpiredTime < DateTime.UtcNow)
                {
                    _deltas.Remove(delta);
                    return false;
                }

                return true;
            }
        }

        public void RemoveData(int delta)
        {
            lock (_deltas)
            {
                _deltas.Remove(delta);
            }
        }
    }
}
