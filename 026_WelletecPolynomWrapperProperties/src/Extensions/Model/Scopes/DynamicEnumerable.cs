/*
 * Yields the property owners of a sequence of scope items, keeping only those of type T. It reads
 * the items lazily in batches whose size doubles from 1 up to 16 and then stays at 16. Owners of a
 * batch are yielded only once the batch is full, and the last partial batch is flushed after the
 * loop. For 40 items the batches are 1, 2, 4, 8 and 16, and the remaining 9 are yielded at the
 * end.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes
{
    public class DynamicEnumerable<T> : IEnumerable<T> where T : class, IModelObject
    {
        private const int BufferSize = 16;
        private readonly IEnumerable<IPropertyOwnerScopeItem> _scopeItems;
        /// <summary>
        /// Current batch size, shared by the instance and grown during enumeration. It is not
        /// reset, so a later enumeration of the same instance starts at the size the previous one
        /// reached.
        /// </summary>
        private int _bufferSize;

        public DynamicEnumerable(IEnumerable<IPropertyOwnerScopeItem> scopeItems)
        {
            _scopeItems = scopeItems;
            _bufferSize = 1;
        }

        public IEnumerator<T> GetEnumerator() => Split().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private IEnumerable<T> Split()
        {
           
            var innerList = new List<IPropertyOwnerScopeItem>(_bufferSize);
            foreach (var item in _scopeItems)
            {
                innerList.Add(item);
                if (innerList.Count == _bufferSize)
                {
                    foreach (var proc in innerList.Select(t => t.PropertyOwner).OfType<T>())
                    {
	                    yield return proc;
                    }

                    if (_bufferSize >= BufferSize)
                    {
                        innerList.Clear();
                    }
                    else
                    {
                        _bufferSize <<= 1;
                        innerList = new List<IPropertyOwnerScopeItem>(_bufferSize);
                    }
                }
            }

            // A source whose length exactly fills the last batch leaves nothing to flush here.
            if (innerList.Count == 0) yield break;

            foreach (var proc in innerList.Select(t => t.PropertyOwner).OfType<T>())
            {
	            yield return proc;
            }
        }
    }
}
