/*
 * Keeps the set of objects created within a transaction, grouped by type id so that a lookup by
 * type scans only one bucket. A parallel identifier set removes duplicate additions and answers
 * Contains without scanning lists. Every member except Dispose's flag check and the non-generic
 * enumerator takes the lock on the bucket dictionary. The enumerating members hand out copies
 * taken under that lock, so callers iterate without holding it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Data
{
    internal class CreatedObjectCollection : IEnumerable<ICoreObject>, IDisposable
    {
        /// <summary>
        /// Buckets are keyed by TypeInfo.TypeId on Add, but Remove finds the bucket through the
        /// identifier's TypeId, so the two must agree for an object to leave its list.
        /// </summary>
        private readonly ManagedDictionary<int, ManagedList<ICoreObject>> _objects = new ManagedDictionary<int, ManagedList<ICoreObject>>();
        private readonly ManagedSet<CoreObjectIdentifier> _objectIdentifiers = new ManagedSet<CoreObjectIdentifier>();

        public void Add(ICoreObject obj)
        {
            lock (_objects)
            {
                // The identifier set is the gate: an object whose identifier was already added is
                // ignored, so a bucket never holds two entries with one identifier.
                if (!_objectIdentifiers.Add(obj.Identifier))
                {
                    return;
                }

                if (!_objects.TryGetValue(obj.TypeInfo.TypeId, out var objList))
                {
                    objList = new ManagedList<ICoreObject>(4);
                    _objects.Add(obj.TypeInfo.TypeId, objList);
                }

                objList.Add(obj);
            }
        }

        /// <summary>
        /// An unknown identifier returns at once; otherwise a linear scan removes the first
        /// matching entry in the bucket, and the bucket stays in the dictionary even when it
        /// becomes empty.
        /// </summary>
        public void Remove(CoreObjectIdentifier objectId)
        {
            lock (_objects)
            {
                if (!_objectIdentifiers.Remove(objectId))
                {
                    return;
                }

                if (!_objects.TryGetValue(objectId.TypeId, out var objList))
                {
                    return;
                }

                for (var i = 0; i < objList.Count; i++)
                {
                    if (objList[i].Identifier.Equals(objectId))
                    {
                        objList.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        public bool Contains(CoreObjectIdentifier objectId)
        {
            lock (_objects)
            {
                return _objectIdentifiers.Contains(objectId);
            }
        }

        public void Clear()
        {
            lock (_objects)
            {
                foreach (var objList in _objects.Values)
                {
                    objList.Dispose();
                }

                _objects.Clear();
                _objectIdentifiers.Clear();
            }
        }

        /// <summary>
        /// Checks for buckets, not objects, so after Remove has emptied a bucket this still returns
        /// true.
        /// </summary>
        public bool Any()
        {
            lock (_objects)
            {
                return _objects.Any();
            }
        }

        public IReadOnlyList<ICoreObject> ToList()
        {
            lock (_objects)
            {
                return _objects.Values.SelectMany(t => t).ToList();
            }
        }

        public List<CoreObjectIdentifier> ToIdentifiers()
        {
            lock (_objects)
            {
                return _objectIdentifiers.ToList();
            }
        }

        public Dictionary<CoreObjectIdentifier, ICoreObject> ToDictionary()
        {
            lock (_objects)
            {
                return _objects.Values.SelectMany(t => t).ToDictionary(i => i.Identifier, i => i);
            }
        }

        public IEnumerator<ICoreObject> GetEnumerator()
        {
            lock (_objects)
            {
                return ToList().GetEnumerator();
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Returns false with an empty array only when no bucket exists for the type. An existing
        /// bucket yields true even if OfType or the filter leave nothing; for example, a bucket
        /// whose entries all fail filterFunc gives true and an empty list.
        /// </summary>
        public bool TryGetByTypeId<T>(int typeId, Func<T, bool> filterFunc, out IReadOnlyCollection<T> objects)
        {
            lock (_objects)
            {
                if (!_objects.TryGetValue(typeId, out var objList))
                {
                    objects = Array.Empty<T>();
                    return false;
                }

                var objectList = new List<T>();
                objectList.AddRange(objList.OfType<T>().Where(filterFunc));
                objects = objectList;

                return true;
            }
        }

        /// <summary>
        /// The flag is set before the lock, so a repeated Dispose returns without touching the
        /// already disposed containers.
        /// </summary>
        private bool _disposed; 
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;

            lock (_objects)
            {
                foreach (var objList in _objects.Values)
                {
                    objList.Dispose();
                }

                _objects.Dispose();
                _objectIdentifiers?.Dispose();
            }
        }
    }
}
