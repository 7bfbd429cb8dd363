/*
 * Holds access-control subjects keyed by the identifier built from each subject. Each subject is
 * kept both in a dictionary for lookup and in a second list that ToList returns. Every member
 * takes the lock on the dictionary, so the two stores change together, and a subject whose
 * identifier is already present is ignored.
 */
namespace Welletec.Polynom.Engine.Core.AccessControl.Collection
{

    using System.Collections.Generic;
    using System.Linq;

    using Welletec.Polynom.Common.Threads;
    using Welletec.Polynom.Engine.Common.Interfaces;
    using Welletec.Polynom.Engine.Common.Identificable;
    using Welletec.Polynom.Engine.Core.Interfaces;
    using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
    using Welletec.Polynom.Engine.Core.AccessControl;

    public class SubjectCollection : IEnumerable<IAccessControlSubject>
    {
        public int Count
        {
            get
            {
                lock (_items)
                {
                    return _items.Count;
                }
            }
        }

        public IAccessControlSubject Get(CoreObjectIdentifier subjectId)
        {
            lock (_items)
            {
                // TryGetValue leaves item as null when the identifier is absent, so a missing
                // subject yields null rather than an exception.
                _items.TryGetValue(subjectId, out var item);

                return item;
            }
        }

        public void Add(IAccessControlSubject subject)
        {
            lock (_items)
            {
                var id = CoreObjectIdentifier.Create(subject);

                // Проверяем есть ли элемент в списке.
                if (_items.TryAdd(id, subject))
                {
                    // Only a first insertion reaches the list: a second subject with the same
                    // identifier makes TryAdd return false, so the list never gains a duplicate
                    // identifier.
                    _subjects.Add(subject);
                }
            }
        }

        public void Clear()
        {
            lock (_items)
            {
                _items.Clear();
                _subjects.Clear();
            }
        }


        public List<CoreObjectIdentifier> ToIdList()
        {
            lock (_items)
            {
                // Keys are copied into a new list inside the lock, so the caller can keep it while
                // other threads change the collection.
                return _items.Keys.ToList();
            }
        }


        public IReadOnlyList<IAccessControlSubject> ToList()
        {
            lock (_items)
            {
                return _subjects.Items;
            }
        }

        public IEnumerator<IAccessControlSubject> GetEnumerator()
        {
            List<IAccessControlSubject> c;

            lock (_items)
            {
                // Values are copied under the lock and enumerated after it is released, so a
                // caller's loop never holds the lock; the order follows the dictionary, not the
                // list behind ToList.
                c = _items.Values.ToList();
            }

            return c.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Besides the lookup by identifier, this dictionary is the lock object for every member.
        /// </summary>
        private readonly Dictionary<CoreObjectIdentifier, IAccessControlSubject> _items = new Dictionary<CoreObjectIdentifier, IAccessControlSubject>();
        private readonly ConcurrentList<IAccessControlSubject> _subjects = new ConcurrentList<IAccessControlSubject>();
    }
}
