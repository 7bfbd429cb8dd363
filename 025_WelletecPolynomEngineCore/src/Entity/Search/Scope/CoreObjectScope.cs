/*
 * Holds a read-only list of core object identifiers. The list is either fixed at construction or,
 * when a subclass supplies a search query, filled on first use by running that query. Contains,
 * Count and enumeration all read through Items, so any of them can trigger the query. GetObjects
 * turns the identifiers into loaded objects in batches through the object manager.
 */
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Common.Identificable;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity.Manager;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Search.Scope
{
	public class CoreObjectScope : ICoreObjectScope
	{
		/// <summary>
		/// Starts empty, so a scope built without a collection has a Count of zero unless a query
		/// fills it.
		/// </summary>
		private IReadOnlyList<CoreObjectIdentifier> _items = new List<CoreObjectIdentifier>();

		public CoreObjectScope(ICoreObjectManager objectManager)
		{
			ObjectManager = objectManager ?? throw new ArgumentNullException(nameof(objectManager));
		}

		public CoreObjectScope(ICoreObjectManager objectManager, IEnumerable<ICoreObject> collection)
		{
			if (collection == null)
				throw new ArgumentNullException(nameof(collection));
			ObjectManager = objectManager ?? throw new ArgumentNullException(nameof(objectManager));
			_items = collection.Select(t => t.Identifier).ToList();
		}

		public CoreObjectScope(ICoreObjectManager objectManager, IEnumerable<CoreObjectIdentifier> collection)
		{
			if (collection == null)
				throw new ArgumentNullException(nameof(collection));
			ObjectManager = objectManager ?? throw new ArgumentNullException(nameof(objectManager));
			_items = new List<CoreObjectIdentifier>(collection);
		}

		/// <summary>
		/// GetObjects needs the concrete manager, so a manager of another type makes this cast
		/// throw once objects are loaded.
		/// </summary>
		private CoreObjectManager Manager => (CoreObjectManager)ObjectManager;

		public ICoreObjectManager ObjectManager { get; }			

		public virtual ISearchQuery Query => null;

		public int Count => Items.Count;

		protected IReadOnlyList<CoreObjectIdentifier> Items
		{
			get
			{
				// The query runs only while the list is empty, so a query that returns nothing
				// runs again on every access.
				if (Query != null && _items.Count == 0)
				{
					_items = Query.Execute();
				}

				return _items;
			}
		}

		public bool Contains(ICoreObject obj)
		{
			if (obj == null)
				throw new ArgumentNullException(nameof(obj));
			return Items.Contains(obj.Identifier);
		}

		public bool Contains(CoreObjectIdentifier identifier)
		{
			return Items.Contains(identifier);
		}

		public IEnumerable<TCoreObject> GetObjects<TCoreObject>() where TCoreObject : class, ICoreObject
		{
			if (Items.Count > 0)
			{
				int position = 0;
				// Loads at most 20 objects per manager call. With 45 items the batches are 20, 20
				// and then 5, because takes shrinks to the remainder at position 40.
				int takes = Items.Count < 20 ? Items.Count : 20;
				while (position < Items.Count)
				{
					List<CoreObjectIdentifier> tis = Items.Skip(position).Take(takes).ToList();
					IReadOnlyList<ICoreObject> objects = Manager.GetObjects(tis, DataObjectLoadType.WithProperties);
					foreach (ICoreObject o in objects)
					{
						// Objects not of the requested type are skipped, so fewer objects than
						// Count may be yielded.
						if (o is TCoreObject t)
							yield return t;
					}
					position += takes;
					if (position + takes > Items.Count) takes = Items.Count - position;
				}
			}
		}
		
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		public IEnumerator<CoreObjectIdentifier> GetEnumerator()
		{
			// Enumerates the items, running the query first if it has not yet run, as Count would.
			return (Items).GetEnumerator();
		}
	}
}
