/*
 * Read-only view of a many-to-many end, with its contents taken from the association-class
 * member's collection rather than its own storage. Lookups, indexes, identifiers and the Any check
 * read that collection's keys, fetched again each time Collection is read. Core objects are
 * resolved through the owning member's ObjectCache. Every mutating member throws
 * InvalidOperationException naming the operation, so this view cannot change the association.
 */
using Welletec.Polynom.Engine.Common.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.DataLayer.Collections;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Object.Member.ManyEnd
{
	/// <summary>
	/// Готовая коллекция множественных ассоциативных связей.
	/// </summary>
	internal class ManyToManyEndCollection : ManyEndCollection
	{
		/// <summary>
		/// Конструктор с заданием реального владельца коллекции.
		/// </summary>
		public ManyToManyEndCollection(ManyToManyEndMember owner) : base(owner) { }

		/// <summary>
		/// Null when the owner is not a ManyToManyEndMember; most members then return null, -1,
		/// false or an empty list.
		/// </summary>
		private ManyToManyEndMember? OrgMember => Owner as ManyToManyEndMember;
		private ManyEndMember? AssociateMember => OrgMember?.AssociationClassManyEndMember;

		/// <summary>
		/// Each read calls FetchItems on the association member, so a method that reads it several
		/// times, like the key indexer, fetches several times; the explicit cast throws if the
		/// collection is another type.
		/// </summary>
		private AssociationClassManyEndCollection? Collection =>
			(AssociationClassManyEndCollection?)AssociateMember?.FetchItems(DataObjectLoadType.Management);

		/// <inheritdoc cref="IManyEndCollection.GetSourceObjects" />
		public override IReadOnlyList<ICoreObject> GetSourceObjects(DataObjectLoadType loadType = DataObjectLoadType.Management)
		{
			// With no owning member the result is an empty list; the code after this assumes the
			// association collection exists.
			if (OrgMember == null) return new List<ICoreObject>();
			// Only the plain Identifier of each key is passed on, and the cache resolves them to
			// core objects for loadType.
			return OrgMember.ObjectCache.SetCoreObjects(
					Collection!.AsKeyValuePairs().Select(t => t.Key.Identifier),
					Manager, loadType);
		}

		/// <inheritdoc cref="IManyEndCollection.FromDataCollection" />
		public override void FromDataCollection(DataObjectCollection dataCollection)
		{
			throw new InvalidOperationException(nameof(FromDataCollection));
		}

		/// <inheritdoc cref="IManyEndCollection.Replace(CoreObjectIdentifierEx, CoreObjectIdentifierEx)" />
		public override void Replace(CoreObjectIdentifierEx oldIndextifierEx, CoreObjectIdentifierEx newIndentifierEx)
		{
			throw new InvalidOperationException(nameof(Replace));
		}

		/// <inheritdoc cref="IManyEndCollection.RawCount" />
		public override int RawCount => Owner?.RawCount ?? 0;

		/// <inheritdoc cref="IManyEndCollection.InnerClear" />
		public override void InnerClear()
		{
			throw new InvalidOperationException(nameof(InnerClear));
		}

		/// <inheritdoc cref="IManyEndCollection.Any" />
		public override bool Any()
		{
			// Asks the association collection; false when there is none.
			return Collection?.Any() ?? false;
		}

		/// <inheritdoc cref="IManyEndCollection.Add(CoreObjectIdentifierEx)" />
		public override void Add(CoreObjectIdentifierEx identifier)
		{
			throw new InvalidOperationException(nameof(Add));
		}

		/// <inheritdoc cref="IManyEndCollection.Add(ICoreObject)" />
		public override void Add(ICoreObject obj)
		{
			throw new InvalidOperationException(nameof(Add));
		}

		/// <inheritdoc cref="IManyEndCollection.AddRange(IEnumerable{ICoreObject})" />
		public override void AddRange(IEnumerable<ICoreObject> collection)
		{
			throw new InvalidOperationException(nameof(AddRange));
		}

		/// <inheritdoc cref="IManyEndCollection.Remove(ICoreObject)" />
		public override bool Remove(ICoreObject obj)
		{
			throw new InvalidOperationException(nameof(Remove));
		}

		/// <inheritdoc cref="IManyEndCollection.RemoveRange(IEnumerable{ICoreObject})" />
		public override void RemoveRange(IEnumerable<ICoreObject> collection)
		{
			throw new InvalidOperationException(nameof(RemoveRange));
		}

		/// <inheritdoc cref="IManyEndCollection.IndexOf(ICoreObject)" />
		public override int IndexOf(ICoreObject obj)
		{
			// The index is the key's position in the association collection, or -1 when that
			// collection is unavailable.
			return Collection?.IndexOfKey(obj) ?? -1;
		}

		/// <inheritdoc cref="IManyEndCollection.Move(int, int)" />
		public override CoreObjectIdentifierEx Move(int oldIndex, int newIndex)
		{
			throw new InvalidOperationException(nameof(Move));
		}

		private ICoreObject? GetCoreObject(CoreObjectIdentifier identifier)
		{
			// Resolution goes through the owning member's cache with this collection's Manager.
			return OrgMember?.ObjectCache.GetCoreObject(identifier, Manager);
		}

		/// <inheritdoc cref="IManyEndCollection.this(CoreObjectIdentifier)" />
		public override ICoreObject? this[CoreObjectIdentifier key]
		{

			get
			{
				if (Collection == null) return null;
				// A key missing from the association collection gives null without touching the
				// cache.
				if (!Collection.ContainsKey(key)) return null;
				return GetCoreObject(key);
			}
		}

		/// <inheritdoc cref="IManyEndCollection.Assign(IReadOnlyCollection{ICoreObject})" />
		public override bool Assign(IReadOnlyCollection<ICoreObject> collection)
		{
			throw new InvalidOperationException(nameof(Assign));
		}

		/// <inheritdoc cref="ICoreObjectCollection.ToList" />
		public override IReadOnlyList<ICoreObject> ToList()
		{
			// Same as GetSourceObjects with the default Management load type.
			return GetSourceObjects();
		}

		/// <inheritdoc cref="IManyEndCollection.GetObjects" />
		public override IReadOnlyList<ICoreObject> GetObjects(DataObjectLoadType loadType = DataObjectLoadType.Management)
		{
			return GetSourceObjects(loadType);
		}


		/// <inheritdoc cref="IManyEndCollection.GetIdentifiers" />
		public override IReadOnlyList<CoreObjectIdentifierEx>? GetIdentifiers()
		{
			var collection = Collection;
			// Returns null rather than an empty list when there is no association collection; the
			// keys keep their extended identifier form.
			return collection?.AsKeyValuePairs().Select(t => t.Key).ToList();
		}

		/// <inheritdoc cref="IManyEndCollection.this(int)" />
		public override ICoreObject? this[int index]
		{
			get
			{
				if (Collection == null) return null;
				// The position maps to the pair at that index in the association collection, and
				// its key is then resolved through the cache.
				return GetCoreObject(Collection.GetPair(index).Key.Identifier);
			}
		}

		/// <inheritdoc cref="IManyEndCollection.IndexOf(CoreObjectIdentifier)" />
		// ReSharper disable once ParameterHidesMember
		public override int IndexOf(CoreObjectIdentifier identifier)
		{
			return Collection?.IndexOfKey(identifier) ?? -1;
		}

		/// <inheritdoc cref="IManyEndCollection.Contains(ICoreObject)" />
		public override bool Contains(ICoreObject obj)
		{
			// The object is cast to IObjectIdentifier and reduced to a plain identifier before the
			// key lookup.
			return Contains(((IObjectIdentifier)obj).ToCoreObjectIdentifier());
		}

		/// <inheritdoc cref="IManyEndCollection.Contains(CoreObjectIdentifier)" />
		public override bool Contains(CoreObjectIdentifier id)
		{
			return Collection?.ContainsKey(id) ?? false;
		}

		/// <inheritdoc cref="IManyEndCollection.Remove" />
		public override bool Remove(CoreObjectIdentifier identifier)
		{
			// Removal by identifier is also refused, like every other mutation here.
			throw new InvalidOperationException(nameof(Remove));
		}
	}
}
