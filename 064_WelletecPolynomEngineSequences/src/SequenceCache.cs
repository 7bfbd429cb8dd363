/*
 * Keeps the in-memory map from ObjectId to Sequence that SequencesManager consults before going to
 * the database. It wraps a Dictionary with no locking of its own, so callers must serialize
 * access, and enumeration yields the dictionary's key/value pairs directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Common;

namespace Welletec.Polynom.Engine.Sequences
{
    class SequenceCache : IEnumerable<KeyValuePair<Guid, Sequence>>
    {
        readonly Dictionary<Guid, Sequence> _cache = new Dictionary<Guid, Sequence>();

        public void Add(Sequence sequence)
        {
            // Add throws if the ObjectId is already present; Update overwrites instead.
            _cache.Add(sequence.ObjectId, sequence);
        }
        public bool Remove(Sequence sequence)
        {
            return _cache.Remove(sequence.ObjectId);
        }
        public bool Remove(Guid objectId)
        {
            return _cache.Remove(objectId);
        }
        public bool Contains(Guid objectId)
        {
            return _cache.ContainsKey(objectId);
        }
        public bool TryGet(Guid objectId, out Sequence sequence)
        {
            return _cache.TryGetValue(objectId, out sequence);
        }
        public void Update(Guid objectId, Sequence sequence)
        {
            _cache[objectId] = sequence;
        }
        /// <summary>
        /// Get throws KeyNotFoundException for an unknown id, whereas TryGet returns false.
        /// </summary>
        public Sequence Get(Guid objectId)
        {
            return _cache[objectId];
        }
        public IEnumerator<KeyValuePair<Guid, Sequence>> GetEnumerator()
        {
            return _cache.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
