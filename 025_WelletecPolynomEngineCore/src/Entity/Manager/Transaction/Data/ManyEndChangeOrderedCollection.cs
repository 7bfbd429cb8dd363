/*
 * Keeps, per object identifier, the ordered-member move records of that object, with every access
 * to the map taken under a lock on it. Clone and Merge deep-copy values through
 * ManyEndMoveItemDataCollection.Clone, so collections never share value objects, while existing
 * entries are combined with that type's Merge.
 */
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Common.Identificable;
using System.Collections;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Data {

	internal class ManyEndChangeOrderedCollection : IEnumerable<KeyValuePair<CoreObjectIdentifier, ManyEndMoveItemDataCollection>>, IDisposable {

		readonly CoreObjectTransaction _transaction;

		readonly ManagedDictionary<CoreObjectIdentifier, ManyEndMoveItemDataCollection> _items = new ManagedDictionary<CoreObjectIdentifier, ManyEndMoveItemDataCollection>(0, true);

		public ManyEndChangeOrderedCollection(CoreObjectTransaction transaction) {
			_transaction = transaction;
		}

		public int Count {
			get { lock (_items) return _items.Count; }
		}

		/// <summary>
		/// Each value is cloned under the lock, so the copy is independent of later pushes here.
		/// </summary>
		public ManyEndChangeOrderedCollection Clone() {
			ManyEndChangeOrderedCollection result = new ManyEndChangeOrderedCollection(_transaction);
			lock (_items) {
				foreach (var item in _items) {
					result.Add(item.Key, item.Value.Clone());
				}
			}
			return result;
		}

		public void Add(CoreObjectIdentifier key, ManyEndMoveItemDataCollection value) {
			lock (_items) {
				_items.Add(key, value);
			}
		}

		public bool Remove(CoreObjectIdentifier key) {
			lock (_items) {
				return _items.Remove(key);
			}
		}

		public bool TryGetValue(CoreObjectIdentifier key, out ManyEndMoveItemDataCollection value) {
			lock (_items) {
				return _items.TryGetValue(key, out value);
			}
		}

		/// <summary>
		/// The source is snapshotted through its own enumerator before this lock is taken, so the
		/// two locks are never held together.
		/// </summary>
		public void Merge(ManyEndChangeOrderedCollection source) {
			var sourceItems = source.ToList();
			lock (_items) {
				foreach (var item in sourceItems) {
					if (_items.TryGetValue(item.Key, out var current)) {
						current.Merge(item.Value);
					}
					else {
						_items.Add(item.Key, item.Value.Clone());
					}
				}
			}
		}

		/// <summary>
		/// Returns an enumerator over a copied list, so callers iterate outside the lock and later
		/// edits do not disturb them.
		/// </summary>
		public IEnumerator<KeyValuePair<CoreObjectIdentifier, ManyEndMoveItemDataCollection>> GetEnumerator() {
			lock (_items) {
				return _items.ToList().GetEnumerator();
			}
		}
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		/// <summary>
		/// Disposes the values first, then the map itself.
		/// </summary>
		public void Dispose() {
			lock (_items) {
				foreach (var item in _items) {
					item.Value?.Dispose();
				}
			}
			_items?.Dispose();
		}
	}
}
