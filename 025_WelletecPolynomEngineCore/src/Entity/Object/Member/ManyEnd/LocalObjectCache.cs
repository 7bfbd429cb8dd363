/*
 * Caches the core objects of one many-end member by identifier and remembers the list last built
 * from them. Every member locks on the dictionary, so readers and writers do not interleave.
 * SetCoreObjects returns the remembered list if there is one. Otherwise it asks the manager only
 * for identifiers not yet cached, then builds the list in the order of the given identifiers. Add,
 * remove, clear and reset drop the remembered list, and the next SetCoreObjects call rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity.Manager;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.DataLayer;

// ReSharper disable InconsistentlySynchronizedField

namespace Welletec.Polynom.Engine.Core.Entity.Object.Member.ManyEnd
{
	internal class LocalObjectCache
	{
		public List<ICoreObject> SetCoreObjects(IEnumerable<CoreObjectIdentifier> identifiers, CoreObjectManager manager, DataObjectLoadType loadType)
		{
			lock (_coreObjectsById)
			{
				// Если объекты уже установлены, вернуть их
				if (_coreObjects != null)
					return _coreObjects;

				// Подготовить список идентификаторов для запроса объектов из БД
				var refIdentifiers = identifiers as IReadOnlyCollection<CoreObjectIdentifier> ?? identifiers.ToList();
				// An identifier already in the dictionary is never reloaded, even if its cached
				// object is no longer valid.
				var loadIdentifiers = refIdentifiers.Where(identifier => !_coreObjectsById.TryGetValue(identifier, out _)).ToList();

				// Если не все объекты определены, загрузить
				if (loadIdentifiers.Count > 0)
				{
					// With no manager nothing is loaded, and the list is built from what is
					// already cached.
					var loadedList = manager?.GetObjects(loadIdentifiers, loadType, true) ?? Array.Empty<ICoreObject>();
					if (loadedList.Count > 0)
					{
						foreach (var loadedObject in loadedList)
							_coreObjectsById[loadedObject.Identifier] = loadedObject;
					}
				}

				var result = new List<ICoreObject>(refIdentifiers.Count);
				foreach (var identifier in refIdentifiers)
				{
					// Example: for identifiers [A, B, C], where the manager returns no object for
					// B and C is invalid, the result is [A].
					if (!_coreObjectsById.TryGetValue(identifier, out var coreObject) || !coreObject.IsValid)
						continue;

					result.Add(coreObject);
				}

				// The same list instance is kept and handed to later callers until something
				// clears it.
				return _coreObjects = result;
			}
		}

		public ICoreObject GetCoreObject(CoreObjectIdentifier identifier, CoreObjectManager manager)
		{
			lock (_coreObjectsById)
			{
				// An object fetched from the manager on a miss is returned but not stored in the
				// dictionary.
				return _coreObjectsById.TryGetValue(identifier, out var coreObject) ?
					coreObject :
					manager?.GetObject(identifier, DataObjectLoadType.Required);
			}
		}

		public void AddCoreObject(ICoreObject coreObject)
		{
			lock (_coreObjectsById)
			{
				_coreObjectsById[coreObject.Identifier] = coreObject;
				// The remembered list may now be stale, so it is dropped.
				_coreObjects = null;
			}
		}

		public void RemoveCoreObject(CoreObjectIdentifier identifier)
		{
			lock (_coreObjectsById)
			{
				_coreObjectsById.Remove(identifier);
				_coreObjects = null;
			}
		}

		public void ClearCoreObjects()
		{
			lock (_coreObjectsById)
			{
				_coreObjectsById.Clear();
				_coreObjects = null;
			}
		}

		public void ResetCoreObjects()
		{
			lock (_coreObjectsById)
			{
				// Keeps the cached objects but makes the next SetCoreObjects call rebuild the
				// list, for example after object validity changed.
				_coreObjects = null;
			}
		}

		private readonly Dictionary<CoreObjectIdentifier, ICoreObject> _coreObjectsById = new();
		private List<ICoreObject> _coreObjects;
	}
}
