/*
 * Records pending changes to collection members as a map from member key to an inner map of item
 * identifier to associated object identifier. Alongside it, a reverse index lists, for every
 * identifier involved (owner, item, or non-empty associated object), the member keys that mention
 * it. Add and Remove keep both maps in step. RemoveAll uses the reverse index to drop every member
 * change touching one identifier. Merge copies another collection in, and Dispose releases all
 * nested maps and sets.
 */
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System.Collections;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Data {
	internal class ManyEndChangeDataCollection : IEnumerable<KeyValuePair<DataObjectMemberKey, ManagedDictionary<CoreObjectIdentifier, CoreObjectIdentifier>>>, IDisposable {

		readonly CoreObjectTransaction _transaction;

		/// <summary>
		/// Member key (owner plus member index) to the changed items of that member, each mapped to
		/// its associated object or to an empty identifier.
		/// </summary>
		readonly ManagedDictionary<DataObjectMemberKey, ManagedDictionary<CoreObjectIdentifier, CoreObjectIdentifier>> _changes =
			new ManagedDictionary<DataObjectMemberKey, ManagedDictionary<CoreObjectIdentifier, CoreObjectIdentifier>>(0, true);

		/// <summary>
		/// Reverse index from identifier to the member keys whose changes involve it, used by
		/// RemoveAll.
		/// </summary>
		readonly ManagedDictionary<CoreObjectIdentifier, ManagedSet<DataObjectMemberKey>> _members =
			new ManagedDictionary<CoreObjectIdentifier, ManagedSet<DataObjectMemberKey>>(0, true);

		public ManyEndChangeDataCollection(CoreObjectTransaction transaction) {
			_transaction = transaction;
		}

		/// <summary>
		/// Copies each inner map into a fresh one and adds it through Add, so the clone rebuilds
		/// its own reverse index and shares no inner maps with this instance.
		/// </summary>
		public ManyEndChangeDataCollection Clone() {
			ManyEndChangeDataCollection result = new ManyEndChangeDataCollection(_transaction);
			foreach (var item in _changes) {
				ManagedDictionary<CoreObjectIdentifier, CoreObjectIdentifier> newChanges = new ManagedDictionary<CoreObjectIdentifier, CoreObjectIdentifier>(0, true);
				foreach (var subitem in item.Value) {
					newChanges.Add(subitem.Key, subitem.Value);
				}
				result.Add(item.Key, newChanges);
			}
			return result;
		}

		/// <summary>
		/// Creates the identifier's key set on first use.
		/// </summary>
		void InnerAddMemberKey(CoreObjectIdentifier identifier, DataObjectMemberKey memberKey) {
			if (!_members.TryGetValue(identifier, out var keys)) {
				keys = new ManagedSet<DataObjectMemberKey>(0, true);
				_members.Add(identifier, keys);
			}
			keys.Add(memberKey);
		}

		/// <summary>
		/// Leaves the set in place even when it becomes empty.
		/// </summary>
		void InnerRemoveMemberKey(CoreObjectIdentifier identifier, DataObjectMemberKey memberKey) {
			if (!_members.TryGetValue(identifier, out var keys)) {
				return;
			}
			keys.Remove(memberKey);
		}

		/// <summary>
		/// Stores the given map by reference and indexes the owner, every item, and every non-empty
		/// associated object under this member key.
		/// </summary>
		public void Add(DataObjectMemberKey memberKey, ManagedDictionary<CoreObjectIdentifier, CoreObjectIdentifier> memberChanges) {
			_changes.Add(memberKey, memberChanges);

			InnerAddMemberKey(memberKey.OwnerId, memberKey);
			foreach (var pair in memberChanges) {
				InnerAddMemberKey(pair.Key, memberKey);
				if (!pair.Value.IsEmpty) {
					InnerAddMemberKey(pair.Value, memberKey);
				}
			}
		}

		/// <summary>
		/// Setting through the indexer replaces any earlier associated object for the same item.
		/// When the member has no map yet, a new one is created and the owner is indexed.
		/// </summary>
		public void Add(CoreObjectIdentifier owner, IRunTimeRole member, CoreObjectIdentifier item, CoreObjectIdentifier associatedObject = default) {
			DataObjectMemberKey key = new DataObjectMemberKey(owner, member.Index);
			if (!_changes.TryGetValue(key, out var items)) {
				items = new ManagedDictionary<CoreObjectIdentifier, CoreObjectIdentifier>(0, true);
				Add(key, items);
			}
			items[item] = associatedObject;

			InnerAddMemberKey(item, key);
			if (!associatedObject.IsEmpty) {
				InnerAddMemberKey(associatedObject, key);
			}
		}

		/// <summary>
		/// Unindexes the item and its associated object, then removes the item. Once the inner map
		/// is empty, the member key is dropped, the owner unindexed and the map disposed. Returns
		/// false when the member or item has no entry.
		/// </summary>
		public bool Remove(CoreObjectIdentifier owner, IRunTimeRole member, CoreObjectIdentifier item) {
			DataObjectMemberKey key = new DataObjectMemberKey(owner, member.Index);
			if (!_changes.TryGetValue(key, out var items)) {
				return false;
			}
			if (items.TryGetValue(item, out var value)) {
				InnerRemoveMemberKey(item, key);
				if (!value.IsEmpty) {
					InnerRemoveMemberKey(value, key);
				}
			}
			if (!items.Remove(item)) {
				return false;
			}
			if (items.Count > 0) {
				return true;
			}
			_changes.Remove(key);
			InnerRemoveMemberKey(owner, key);
			items.Dispose();
			return true;
		}

		/// <summary>
		/// Removes every member change in which the identifier appears as owner, item or associated
		/// object.
		/// </summary>
		public void RemoveAll(CoreObjectIdentifier identifier) {
			if (!_members.TryGetValue(identifier, out var keys)) {
				return;
			}
			// The key list is snapshotted because InnerRemoveMemberKey edits this identifier's own
			// set while it is being walked.
			foreach (var key in keys.ToList()) {
				InnerRemoveMemberKey(key.OwnerId, key);
				if (_changes.TryGetValue(key, out var changes)) {
					foreach (var change in changes) {
						InnerRemoveMemberKey(change.Key, key);
						if (!change.Value.IsEmpty) {
							InnerRemoveMemberKey(change.Value, key);
						}
					}
					_changes.Remove(key);
					changes.Dispose();
				}
			}
		}

		public bool TryGetValue(DataObjectMemberKey memberKey, out ManagedDictionary<CoreObjectIdentifier, CoreObjectIdentifier> memberChanges) => _changes.TryGetValue(memberKey, out memberChanges);

		/// <summary>
		/// Entries for keys already present are overwritten in place without indexing; the second
		/// loop copies the source's reverse index, which covers them.
		/// </summary>
		public void Merge(ManyEndChangeDataCollection source) {
			foreach (var item in source) {
				if (_changes.TryGetValue(item.Key, out var current)) {
					foreach (var subitem in item.Value) {
						current[subitem.Key] = subitem.Value;
					}
				}
				else {
					var diip = new ManagedDictionary<CoreObjectIdentifier, CoreObjectIdentifier>(0, true);
					foreach (var subitem in item.Value) {
						diip.Add(subitem.Key, subitem.Value);
					}
					Add(item.Key, diip);
				}
			}

			foreach (var item in source._members) {
				foreach (var memberKey in item.Value) {
					InnerAddMemberKey(item.Key, memberKey);
				}
			}
		}

		public IEnumerator<KeyValuePair<DataObjectMemberKey, ManagedDictionary<CoreObjectIdentifier, CoreObjectIdentifier>>> GetEnumerator() => _changes.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		/// <summary>
		/// Disposes the nested key sets and change maps before their containers.
		/// </summary>
		public void Dispose() {
			foreach (var item in _members) {
				item.Value?.Dispose();
			}
			_members.Dispose();
			foreach (var item in _changes.Values) {
				item.Dispose();
			}
			_changes.Dispose();
		}
	}
}
