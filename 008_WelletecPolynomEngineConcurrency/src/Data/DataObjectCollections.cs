/*
 * Maps integer indexes to DataObjectCollection instances, taking a lock on the one private
 * dictionary for every lookup, assignment and removal so calls from several threads never
 * interleave.
 */
using Welletec.Polynom.Engine.DataLayer;
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Concurrency.Data
{
    public class DataObjectCollections
    {
        private readonly Dictionary<int, DataObjectCollection> _dictionary = new Dictionary<int, DataObjectCollection>();
        
        public bool TryGetValue(int index, out DataObjectCollection dataObjectCollection)
        {
            lock (_dictionary)
            {
                return _dictionary.TryGetValue(index, out dataObjectCollection);
            }
        }
        
        /// <summary>
        /// Indexer assignment overwrites an existing entry instead of throwing, unlike Add.
        /// </summary>
        public void Assign(int index, DataObjectCollection dataObjectCollection)
        {
            lock (_dictionary)
            {
                _dictionary[index] = dataObjectCollection;
            }
        }
        
        /// <summary>
        /// An absent index is ignored.
        /// </summary>
        public void Remove(int index)
        {
            lock (_dictionary)
            {
                _dictionary.Remove(index);
            }
        }
    }
}
