/*
 * Keeps cached objects in one collection per runtime class, each created on first request under a
 * reader-writer lock. Lookups by class, or by identifier with the type id resolved through the
 * model manager, go to the matching collection. GetObjects and Clean take a snapshot of the
 * collections under the lock and do their work outside it. FreeObjects cleans every collection in
 * parallel. Dispose disposes the collections once and clears them.
 */
namespace Welletec.Polynom.Engine.Core.Entity.Manager.Cache
{
	#region Using Directives

	using Engine.Common.Identificable;
    using Engine.Core.Interfaces;
    using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
    using System;
    using System.Collections.Generic;
	using System.Linq;
	using System.Threading;
	using Welletec.Polynom.Common.Extensions;
	using Welletec.Polynom.Tools.Log;
    using Welletec.Polynom.Common.ManagedRef;
    using Welletec.Polynom.Common.Cache;
    using System.Threading.Tasks;

    #endregion

    internal class CoreObjectCache : IDisposable
	{
        #region Fields

        private readonly Dictionary<IRunTimeClass, CoreObjectCacheCollection> _items;
        private readonly ReaderWriterLockSlim _lockSlim;

        private bool _disposed;

        #endregion

        #region Constructors

        public CoreObjectCache(CoreObjectRepository repository)
		{
			_items = new Dictionary<IRunTimeClass, CoreObjectCacheCollection>();
			// Recursion support lets a thread that already holds the lock enter it again.
			_lockSlim = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

			Repository = repository;
		}

		#endregion

		#region Methods

		public void Dispose()
		{
            // The flag makes repeated Dispose calls no-ops.
            if (_disposed)
                return;

            _disposed = true;

            Clear();
        }

		#endregion

		#region Properties

		private CoreObjectRepository Repository { get; }

		private IRunTimeModelManager ModelManager => Repository.ModelManager;

		#endregion

		#region cache functions

		public bool TryGetObject(IRunTimeClass cls, int objectId, out ICoreObject obj)
		{
            return GetCache(cls).TryGet(objectId, out obj);
		}

		public bool TryGetObject(CoreObjectIdentifier identifier, out ICoreObject obj)
		{
			// The short type id is resolved through the model manager; an unknown id throws
			// KeyNotFoundException.
			return GetCache(identifier.TypeId).TryGet(identifier.ObjectId, out obj);
		}

        public ICoreObject Add(ICoreObject obj)
		{
			if(obj == null) return null;

			var cache = GetCache(obj.TypeInfo);

			try
			{
                return cache.Add(obj);
            }
            catch (Exception e)
            {
                if (e is OutOfMemoryException)
                    Logger.Current.Info($"[CoreObjectCache.Add] Class = {obj.TypeInfo.Name}; collection.RawCount = {cache.Count}");

                Logger.Current.Error(e);
				throw;
			}
		}

        public void Remove(ICoreObject obj)
		{
			GetCache(obj.TypeInfo).Remove(obj.ObjectId);
		}

        public Dictionary<short, List<ICoreObject>> GetObjects()
		{
			var statuses = new Dictionary<short, List<ICoreObject>>();

			List<CoreObjectCacheCollection> collections;

			using(_lockSlim.EnterRead())
			{
				// The snapshot lets each collection be enumerated without holding the lock.
				collections = _items.Values.ToList();
			}

			foreach(var collection in collections)
			{
				// Results are grouped by ShortClassId, so collections that share one id are merged
				// into the same list.
				var classifierId = collection.Class.ShortClassId;
				if(!statuses.TryGetValue(classifierId, out var list))
				{
                    list = new List<ICoreObject>();
					statuses.Add(classifierId, list);
				}

				foreach(var c in collection)
				{
					list.Add(c);
				}
			}

			return statuses;
		}

		private void Clear()
		{
			List<CoreObjectCacheCollection> collections;

			using(_lockSlim.EnterWrite())
			{
				// The map is emptied under the write lock, and the collections are disposed only
				// after the lock is released.
				collections = _items.Values.ToList();
				_items.Clear();
			}
			foreach(var collection in collections)
			{
				collection.Dispose();
			}
		}

		private void Clean()
		{
            try
            {
				ManagedBag<CoreObjectCacheCollection> collections;

				using (_lockSlim.EnterRead())
				{
					collections = _items.Values.ToManagedBag();
				}

				try
				{
					// Each collection drops its hard references concurrently with the others.
					Parallel.ForEach(collections, c => c.Clean());
				}
				finally
				{
					collections.Dispose();
				}


            }
            catch (Exception ex)
			{
				throw Global.ExceptionHandler(ex);
			}
		}

        private CoreObjectCacheCollection GetCache(short classId)
        {
            if (this.ModelManager.TryGetClass(classId, out var classifier))
                return GetCache(classifier);

            throw new KeyNotFoundException();
        }

        public CoreObjectCacheCollection GetCache(IRunTimeClass cls)
        {
            // Upgradeable read mode admits one thread at a time, so two callers that both miss
            // cannot both add the same class. Plain readers can still proceed until the upgrade.
            using (var locker = _lockSlim.EnterUpgradeableRead())
            {
                if (_items.TryGetValue(cls, out var cache))
                {
                    return cache;
                }

                locker.Upgrade();
                cache = new CoreObjectCacheCollection(cls);
                _items.Add(cls, cache);

                return cache;
            }
        }

		#endregion

		#region free objects

		public void FreeObjects()
		{
			Clean();
		}

		#endregion
	}
}
