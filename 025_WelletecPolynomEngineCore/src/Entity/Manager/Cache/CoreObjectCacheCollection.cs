/*
 * Caches the objects of one runtime class by object id in an ObjectCache, using the CoreObject
 * default cache time span. TryGet treats a disconnected object as a miss and evicts it. Clean
 * clears the cache's hard references. Enumeration walks a snapshot list that skips null values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Cache
{
    internal class CoreObjectCacheCollection : IDisposable
    {
        #region Fields

        private readonly ObjectCache<int, ICoreObject> _items;

        #endregion

        #region Constructors

        public CoreObjectCacheCollection(IRunTimeClass cls)
        {
            _items = new ObjectCache<int, ICoreObject>(CoreObject.DefaultCacheTimeSpan);
            this.Class = cls;
        }

        #endregion

        #region Properties

        public IRunTimeClass Class { get; }

        public int Count => _items.Count;

        #endregion

        #region Methods

        public ICoreObject Add(ICoreObject obj)
        {
            // A null object throws ArgumentNullException before the cache is touched.
            ArgumentNullException.ThrowIfNull(obj);
            return _items.Set(obj.ObjectId, obj);
        }

        public void Remove(int objectId)
        {
            _items.Remove(objectId, false);
        }

        public void Clean()
        {
            _items.ClearHardReferences();
        }

        public bool TryGet(int objectId, out ICoreObject obj)
        {
            obj = _items.Get(objectId);
            if (obj != null)
            {
                if (!obj.IsDisconnected)
                {
                    return true;
                }

                // A disconnected entry is evicted, so later lookups miss without checking it
                // again.
                _items.Remove(objectId, false);
            }

            obj = null;
            return false;
        }

        public List<ICoreObject> ToList()
        {
            return _items.GetAllObjects().Values.Where(t => t != null).ToList();
        }

        public IEnumerator<ICoreObject> GetEnumerator()
        {
            // Enumerating a snapshot list keeps changes to the cache during a foreach from
            // affecting the loop; foreach finds this method by pattern, with no interface needed.
            return ToList().GetEnumerator();
        }

        public void Dispose()
        {
            _items?.Dispose();
        }

        #endregion
    }
}
